/// <summary>
/// Game phases; EyeIris takes lives only in InLevel.
/// </summary>
public enum GameState {
	NewGame,
	InLevel,
	GameOver
}
