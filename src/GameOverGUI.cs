/*
 * Runs the game-over screen: ShowGameOver saves any new best score, wave and combo to PlayerPrefs,
 * posts the score to the leaderboard and sets the animator trigger. ShowSummary reads the maxWave
 * that ShowGameOver stores, so it must come after it; ShowBest also lets the player return to the
 * main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverGUI : MonoBehaviour {
	public static GameOverGUI instance;

	public GameObject gameOverPanel;
	public Animator animator;
	public Text pointsText;
	public Text waveText;
	public Text bestComboText;
	public Text bestScoreText;

	[HideInInspector]
	public int maxWave;

	/// <summary>
	/// Must match the trigger parameters of the animator's controller.
	/// </summary>
	readonly string showGameOverTrigger = "ShowGameOver";
	readonly string showSummaryTrigger = "ShowSummary";

	private void Awake() {
		if (instance == null) {
			instance = this;
		}
	}

	public void ShowGameOver(GameOverType gameOverType) {
		maxWave = WaveController.instance.GetMaxWave();
		gameOverPanel.SetActive(true);

		int points = PointsController.instance.PointGot;
		// For example, 120 points replace a stored 100; with nothing stored, the default 0 makes
		// any positive score a record.
		if (points > PlayerPrefs.GetInt(PointsController.PP_OfflineBestScore, 0)) {
			PlayerPrefs.SetInt(PointsController.PP_OfflineBestScore, points);
		}
		// kept as the wave's index, which PointsController compares with the index of each new wave
		if (maxWave - 1 > PlayerPrefs.GetInt(PointsController.PP_BestWave, 0)) {
			PlayerPrefs.SetInt(PointsController.PP_BestWave, maxWave - 1);
		}
		// 3 is PointsController's default: smaller combos are no record
		if (GetBestCombo() > PlayerPrefs.GetInt(PointsController.PP_BestCombo, 3)) {
			PlayerPrefs.SetInt(PointsController.PP_BestCombo, GetBestCombo());
		}

		GPGSController.instance.PostScoreToLeaderBoard(points);

		animator.SetTrigger(showGameOverTrigger);
	}

	public void ShowSummaryPanelAnimation() {
		animator.SetTrigger(showSummaryTrigger);
	}

	public void ShowSummary() {
		pointsText.text = PointsController.instance.PointGot.ToString();
		waveText.text = maxWave.ToString();
		bestComboText.text = GetBestCombo().ToString();
	}

	public void ShowBest() {
		bestScoreText.text = PlayerPrefs.GetInt(PointsController.PP_OfflineBestScore, 0).ToString();
		MainMenuController.instance.goToMainMenuIsPossible = true;
	}

	public void HideGameOver() {
		gameOverPanel.SetActive(false);
	}

	int GetBestCombo() {
		// The top multiplier minus one, not below 0; for example, 5 gives 4 and 0 gives 0.
		return Mathf.Max(PointsController.instance.maxComboMultiplier - 1, 0);
	}
}
