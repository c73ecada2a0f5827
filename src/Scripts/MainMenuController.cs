/*
 * Drives the main menu: showing and fading the menu and game panels, starting a run, returning to
 * the menu after a loss, and opening the shop and tutorial. A run starts through
 * StartGameCoroutine, which fades out the start button and activates bugs and panels before
 * calling GameplayController.StartGame. The controller reacts to the "LevelLost" broadcast, logs
 * time spent in a level, and resets every scene controller on return to the menu. Which ad is
 * shown depends on whether a continue ad was watched and how far the player got.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using PaperPlaneTools;

public class MainMenuController : MonoBehaviour {
	public static MainMenuController instance;

	public CanvasGroup MenuUIPanel;
	public FadeImage StartButton;
	public GameObject JoystickObjectPanel;
	public CanvasGroup GameUIPanel;
	public RewardedAdGUI RewardedAdPanel;

	public CanvasGroupAnimator shopPanel;

	private bool gameIsStarting = false;

	public bool goToMainMenuIsPossible = false;

	private double _timeInLvl = 0;

	private bool freeKillDrop = false;

	private bool watchedLifeAd = false;

	[HideInInspector]
	public bool menuBlocked = false;

	public Text[] coinsText;

	void Awake () {
		if (instance == null) {
			instance = this;
		}

		ResetSettings ();
	}

	void ResetSettings () {
		JoystickObjectPanel.SetActive (false);

		ShowPanel (GameUIPanel, false);
		ShowPanel (MenuUIPanel, true);

		watchedLifeAd = false;
	}

	// Use this for initialization
	void Start () {
		AppLovinController.instance.ShowBanner ();

		Messenger.AddListener ("LevelLost", LostGame);
	}

	// Update is called once per frame
	void Update () {
		// Counted every frame from load; StartGame zeroes it, so the value logged in LostGame
		// covers only the current run.
		_timeInLvl += Time.deltaTime;
	}

	public void StartGame () {
		// Blocks a second start while the coroutine is still running; the flag is cleared at its
		// end.
		if (gameIsStarting)
			return;

		gameIsStarting = true;
		StartCoroutine ("StartGameCoroutine");

		goToMainMenuIsPossible = false;
		_timeInLvl = 0;

		// A free kill drop granted by StartWithKillDrop applies to this run only and is then
		// cleared.
		if (freeKillDrop) {
			DropsManager.instance.SetKillDropAvailable ();
		}
		freeKillDrop = false;

		EventsController.instance.LogEvent (FirebaseController.Events.LevelStart);
	}

	public void LostGame () {
		JoystickObjectPanel.SetActive (false);

		StartButton.gameObject.SetActive (false);

		AnimatePanel (GameUIPanel, false, 1f);

		CreamManager.instance.StopCreamGrow ();

		AppLovinController.instance.ShowBanner ();

		EventsController.instance.LogEvent (FirebaseController.Events.LevelEnd, FirebaseController.Parameters.TimeInLevel, _timeInLvl);

	}

	IEnumerator StartGameCoroutine () {
		AppLovinController.instance.HideBanner ();

		StartButton.FadeOut ();

		EnemiesGenerator.instance.ActivationBugContainer (true);

		// Waits for the start button's fade before switching panels, then one more second before
		// gameplay begins.
		yield return new WaitForSeconds (StartButton.FadeTime);

		if (DevSettings.instance.cameraControl == CameraControl.Joystick)
			JoystickObjectPanel.SetActive (true);

		AnimatePanel (GameUIPanel, true, 1f);
		AnimatePanel (MenuUIPanel, false, 0.5f);

		CreamManager.instance.StartCreamGrow ();

		yield return new WaitForSeconds (1f);

		GameplayController.instance.StartGame ();
		gameIsStarting = false;
	}

	public void GoToMainMenu () {
		if (goToMainMenuIsPossible) {
			// Past wave 10, players who did not watch the continue ad get an interstitial, and
			// those who did get the rate box. At wave 10 or lower, neither is shown.
			if (!watchedLifeAd && GameOverGUI.instance.maxWave > 10) {
				AppLovinController.instance.ShowInterstitial ();
			} else if (GameOverGUI.instance.maxWave > 10) {
				RateBox.Instance.Show ();
			}

			GameOverGUI.instance.HideGameOver ();
			RefreshRecordAndCoins ();
			ShowPanel (MenuUIPanel, true);
			ResetScene ();
		}
	}

	internal void ShowRewardedAdPanel (RewardedAdType adType) {
		// Ignored while the panel is already open, so a second request cannot reopen or switch it.
		if (!RewardedAdPanel.gameObject.activeInHierarchy) {
			RewardedAdPanel.gameObject.SetActive (true);

			if (adType == RewardedAdType.Continue) {
				RewardedAdPanel.OpenContinuePanel ();
			} else {
				RewardedAdPanel.OpenStarWithBonusPanel ();
			}
		}
	}

	public void OpenTutorial () {
		TutorialsGUI.instance.OpenTutorials ();
	}

	public void CloseTutorial () {
		TutorialsGUI.instance.CloseTutorial ();
		StartGame ();
	}

	public void OpenShop () {
		menuBlocked = true;
		shopPanel.gameObject.SetActive (true);
		shopPanel.AnimatePanel (true, 0.2f, false);
		ShopUI.instance.OpenShopPanel (0);
	}

	public void CloseShop () {
		shopPanel.AnimatePanel (false, 0.2f, true);
		menuBlocked = false;
		RefreshRecordAndCoins ();
		// Closing the shop writes player status to disk at once, so shop changes are saved without
		// waiting for quit.
		GameplayController.instance.SavePlayerStatus ();
	}

	void ResetScene () {
		GameplayController.instance.ResetSettings ();
		EyeIris.instance.ResetSettings ();
		CameraController.instance.ResetSettings ();
		PointsController.instance.ResetSettings ();
		WaveController.instance.ResetSettings ();
		CreamManager.instance.ResetSettings ();
		DropsManager.instance.ResetSettings ();
		SpotlightController.instance.ResetSettings ();

		// Bugs and cream trails are cleared after the controllers reset, and this menu's own
		// panels are reset last.
		EnemiesGenerator.instance.DestroyAllBugs ();
		CreamManager.instance.DestroyImmedietalyAllCreamTrails ();

		GameUI.instance.ResetSettings ();

		ResetSettings ();
	}

	public void StartWithKillDrop () {
		freeKillDrop = true;
		OpenTutorial ();
	}

	public void ContinueGameWithPointAndLifes () {
		AnimatePanel (GameUIPanel, true, 1f);
		EnemiesGenerator.instance.ActivationBugContainer (true);

		GameplayController.instance.StartGame ();
		GameOverGUI.instance.HideGameOver ();

		AppLovinController.instance.HideBanner ();

		SpotlightController.instance.ChangeColorToNormal ();
		DropsManager.instance.SpawnKillDrop ();
		EyeIris.instance.ResetSettings ();
		RewardedAdPanel.gameObject.SetActive (false);

		// Marks the continue ad as watched, which changes what GoToMainMenu shows.
		watchedLifeAd = true;

		// After one second, bugs tagged "Enemy" are removed and waves restart.
		Invoke ("ResetBugsAndRunWave", 1f);
	}

	private void ResetBugsAndRunWave () {
		EnemiesGenerator.instance.DestroyBadBugs ();
		WaveController.instance.StartWaves ();
	}

	private void ShowPanel (CanvasGroup panel, bool on) {
		if (on) {
			panel.alpha = 1;
			panel.gameObject.SetActive (true);
		} else {
			panel.alpha = 0;
			panel.gameObject.SetActive (false);
		}
	}

	public void AnimatePanel (CanvasGroup panel, bool onOff, float animTime) {
		StartCoroutine (AnimatePanelCoroutine (panel, onOff, animTime));
	}

	/// <summary>
	/// Fading in activates the panel before the first frame; fading out deactivates it only after
	/// alpha reaches 0. With animTime 0, the loop is skipped and alpha snaps to its end value.
	/// </summary>
	IEnumerator AnimatePanelCoroutine (CanvasGroup panel, bool on, float animTime) {
		float timer = 0;
		float startA = 0;
		float endA = 0;

		if (on) {
			startA = 0;
			endA = 1;
		} else {
			startA = 1;
			endA = 0;
		}

		panel.alpha = startA;
		if (on)
			panel.gameObject.SetActive (true);

		while (timer < animTime) {
			timer += Time.deltaTime;

			// Lerp clamps its factor, so a final step past animTime still ends exactly at endA.
			panel.alpha = Mathf.Lerp (startA, endA, timer / animTime);

			yield return null;
		}

		panel.alpha = endA;

		if (on) {
			panel.gameObject.SetActive (true);
		} else {
			panel.gameObject.SetActive (false);
		}
	}

	public void RefreshRecordAndCoins () {
		for (int i = 0; i < coinsText.Length; i++) {
			coinsText[i].text = GameplayController.instance.playerStatus.numberOfCoins.ToString ();
		}
	}
}
