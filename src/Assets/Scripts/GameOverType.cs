/// <summary>
/// Reasons for losing a life: a bug on the eye or a bee kill.
/// </summary>
public enum GameOverType {
	BugOnEye,
	BeeKill
}
