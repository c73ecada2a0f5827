/*
 * Counts the eye's lives: a bug entering its trigger goes back to its pool and costs a life, and
 * losing the last life turns the spotlight red and ends the level. Lives drop only in InLevel, and
 * ResetSettings restores GameplayController's start count and hides the veins.
 */
using UnityEngine;

public class EyeIris : MonoBehaviour {
	public static EyeIris instance;
	public int lives;

	private void Awake() {
		if (instance == null) {
			instance = this;
		}
	}

	private void Start() {
		ResetSettings();
	}

	public void ResetSettings() {
		lives = GameplayController.instance.NUMBER_OF_LIFES;
		GameUI.instance.ResetLifes(lives);
		EyeVeins.instance.HideVeins();
	}

	private void OnTriggerEnter2D(Collider2D other) {
		if (other.CompareTag("Enemy")) {
			other.GetComponent<Enemy>().ReturnToPool();
			LoseLife(GameOverType.BugOnEye);
		}
	}

	public void LoseLife(GameOverType gameOverType) {
		if (GameplayController.instance.gameState != GameState.InLevel)
			return;

		lives--;
		GameUI.instance.LoseLife(lives);
		LightManager.instance.LifeLostAnimation();
		EyeVeins.instance.ShowVeins();

		if (lives <= 0) {
			SpotlightController.instance.ChangeColorToRed();
			GameplayController.instance.LevelLost(gameOverType);
		}
	}
}
