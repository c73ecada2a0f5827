/*
 * Drives the in-game HUD: life icons, score and best score, the recharging next-wave bar, fading
 * wave messages, the pause panel and the kill-drop button. ResetSettings rebuilds the HUD from
 * GameplayController's life count and the saved best score. While WavesAreRunning, FixedUpdate
 * refills a wave budget that PushNextWave spends one unit at a time to call WaveController.
 * Pausing stops time through Time.timeScale, and unpausing restores it only after a short delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameUI : MonoBehaviour {

	public static GameUI instance;
	[Header("Walls")]
	public Image WallCurrent;

	[Header("Wave info")]
	public Text waveText;
	public Color waveTextUnvisibleColor;
	public Color waveTextVisibleColor;
	[Space(10)]
	public Image wavesFill;
	public bool WavesAreRunning = false;
	public Animator nextWaveAnimator;

	[Header("Life panel")]
	public Transform lifePanel;
	public GameObject lifeImagePrefab;
	public Sprite[] lifeGraphics;
	public Sprite[] lifeLostGraphics;

	[Header("Points panel")]
	public Text pointsText;
	private int totalPoints;
	public Text bestText;

	[Header("Kill drops")]
	public Image killDropsIcon;
	public Image killDropsLoadingImage;
	public Animator killDropsAnimator;
	private float killDropTimer;

	[Header("Pause")]
	public GameObject pausePanel;
	public Animator pausePanelAnimator;
	[HideInInspector]
	public bool CantTouchEyeInPause;

    public float waveTextAnimTime = 0.5f;
    public float waveTextVisibleTime = 1f;

    public int numberOfWaves = 5;

    /// <summary>
    /// This is a fractional wave budget, clamped to numberOfWaves, and each pushed wave needs one
    /// whole unit.
    /// </summary>
    float currentAvailableWaves = 5;
    public float addWavePowerEveryFrame = 0.01f;
    /// <summary>
    /// Starts true so the Ready trigger fires the first time the budget is full. It is cleared when
    /// Ready fires and set again by each push, so Ready fires once per refill.
    /// </summary>
    bool nextWaveWasUsed = true;

    void Awake() {
		if (instance == null) {
			instance = this;
		}
	}

	void Start () {
		ResetSettings();
	}

    private void OnEnable() {
		RefreshDropUI();
		EventsController.instance.LogEvent("screen_view", Parameter.ScreenName, "game_view");
	}

	public void ResetSettings() {
		lifePanel.DestroyAllChildren();
		/* SET LIFES */
		for(int i = 0; i < GameplayController.instance.NUMBER_OF_LIFES; i++) {
			GameObject go = Instantiate(lifeImagePrefab, lifePanel);
			Image img = go.GetComponent<Image>();
			// lifeGraphics needs at least NUMBER_OF_LIFES sprites. The icons are created in order,
			// and LoseLife relies on that order.
			img.sprite = lifeGraphics[i];
		}
		SetLifesPanelVisible();
		ResetKillDropGUI();
        currentAvailableWaves = numberOfWaves;

		int bestScore = PlayerPrefs.GetInt(PointsController.PP_OfflineBestScore, 0);
		pointsText.text = "0";
		// A best score of 0, or no saved score, shows dashes instead of a number.
		bestText.text = bestScore > 0 ? bestScore.ToString() : "-----";
		waveText.text = string.Empty;
	}

    internal void ResetLifes(int livesCount) {
		lifePanel.DestroyAllChildren();
		/* SET LIFES */
		for (int i = 0; i < GameplayController.instance.NUMBER_OF_LIFES; i++) {
			GameObject go = Instantiate(lifeImagePrefab, lifePanel);
			Image img = go.GetComponent<Image>();
			img.sprite = lifeGraphics[i];
		}
		SetLifesPanelVisible();
	}

	void SetLifesPanelVisible() {
		// With a single life there is nothing to count down, so the panel is hidden.
		if (GameplayController.instance.NUMBER_OF_LIFES == 1) {
			lifePanel.gameObject.SetActive(false);
		} else {
			lifePanel.gameObject.SetActive(true);
		}
	}

	void FixedUpdate() {
		if (WavesAreRunning) {
            // Adds a fixed amount per physics step. At 0.01, going from 4 to 5 of 5 waves takes
            // 100 steps, and a budget of 4.5 of 5 shows as 0.9 fill.
            currentAvailableWaves += addWavePowerEveryFrame;

            if (currentAvailableWaves > numberOfWaves) {
                currentAvailableWaves = numberOfWaves;
            }

            if(currentAvailableWaves >= numberOfWaves && nextWaveWasUsed) {
                nextWaveAnimator.SetTrigger("Ready");
                nextWaveWasUsed = false;
            }

            wavesFill.fillAmount = (currentAvailableWaves) / numberOfWaves;
        }
		
	}
	internal void AddPoints(int newPoints) {
		totalPoints += newPoints;
		pointsText.text = totalPoints.ToString();
	}
	internal void SetPoints(int newPoints) {
		totalPoints = newPoints;
		pointsText.text = totalPoints.ToString();
	}
	internal void LoseLife(int lifesLeft) {
		// With 3 lives and 1 left, 2 are lost, so the first two icons get their lost sprites. A
		// negative lifesLeft would exceed the total and is ignored.
		int lifesLost = GameplayController.instance.NUMBER_OF_LIFES - lifesLeft;
		if (lifesLost > GameplayController.instance.NUMBER_OF_LIFES)
			return;

		for (int i = 0; i < lifesLost; i++)
			lifePanel.GetChild(i).GetComponent<Image>().sprite = lifeLostGraphics[i];
	}
	

	public void PauseGame() {
		pausePanel.SetActive(true);
		pausePanelAnimator.SetTrigger("Open");
		GameplayController.instance.Pause();
		CantTouchEyeInPause = true;
		AppLovinController.instance.ShowBanner();
		// A time scale of 0 also stops FixedUpdate, so the wave bar does not recharge while
		// paused.
		Time.timeScale = 0;
	}

	public void UnPauseGame() {
		pausePanelAnimator.SetTrigger("Close");
		AppLovinController.instance.HideBanner();
		// Time stays frozen until ClosePause runs after the 0.3-second delay; ClosePause then
		// hides the panel, clears the touch block and restores the time scale.
		Invoker.InvokeDelayed(ClosePause, 0.3f);
		
		GameplayController.instance.Pause();
	}

	void ClosePause() {
		pausePanel.SetActive(false);
		CantTouchEyeInPause = false;
		Time.timeScale = 1;
	}

	public void SetWallLeft(float v) {
		WallCurrent.fillAmount = v;
	}

	public void PushNextWave() {
        if(currentAvailableWaves >= 1) {
            currentAvailableWaves -= 1;
            WaveController.instance.NextWave();
            nextWaveWasUsed = true;
        }
	}

    public void AnimateWaveText(string text) {
        StartCoroutine(WaveTextAnimation(text));
    }

    IEnumerator WaveTextAnimation(string text) {
        float timer = 0;

        waveText.text = text;
        // Fades in over waveTextAnimTime, holds for waveTextVisibleTime, then fades out.
        // Color.Lerp clamps a ratio above 1 on the last frame to the end color.
        while (timer < waveTextAnimTime) {
            timer += Time.deltaTime;
            waveText.color = Color.Lerp(waveTextUnvisibleColor, waveTextVisibleColor, timer / waveTextAnimTime);
            yield return null;
        }

        yield return new WaitForSeconds(waveTextVisibleTime);

        timer = 0;
        while (timer < waveTextAnimTime) {
            timer += Time.deltaTime;
            waveText.color = Color.Lerp(waveTextVisibleColor, waveTextUnvisibleColor, timer / waveTextAnimTime);
            yield return null;
        }
    }

	public IEnumerator WinAnim() {
		float timer = 0;

		// Starts from fully transparent black rather than waveTextUnvisibleColor. A caller that
		// yields on this coroutine waits out the fade plus the three-second hold.
		Color alpha = new Color(0, 0, 0, 0);

		waveText.text = "YOU WIN";
		while (timer < waveTextAnimTime) {
			timer += Time.deltaTime;
			waveText.color = Color.Lerp(alpha, waveTextVisibleColor, timer / waveTextAnimTime);
			yield return null;
		}

		yield return new WaitForSeconds(3f);
	}
    #region kill drop
    public void RefreshDropUI() {
		killDropsAnimator.SetBool("Ready", DropsManager.instance.killDropAvailable);
	}

	public void TryUseDrops() {
		// Only a successful use triggers the zoom-out and greys the button again.
		if (DropsManager.instance.TryUseKillDrop()) {
			killDropsAnimator.SetBool("Ready", false);
			CameraController.instance.ZoomOutAnimation();
			ResetKillDropGUI();
		}
	}

	void ResetKillDropGUI() {
		killDropTimer = 0;
		killDropsIcon.color = Color.gray;
		killDropsLoadingImage.fillAmount = 0;
		killDropsAnimator.SetBool("Ready", false);
	}

	public void ActivateKillDropGUI() {
		killDropTimer = 0;
		killDropsIcon.color = Color.white;
		killDropsLoadingImage.fillAmount = 1;
		killDropsAnimator.SetBool("Ready", true);
	}

	public void SetKillDropLoadingProgress(float progress) {
		// Values outside (0, 1] are ignored, so 0 leaves the previous fill in place, while 0.4
		// shows the bar 40% full.
		if (progress > 0 && progress <= 1)
			killDropsLoadingImage.fillAmount = progress;
	}
	#endregion
}
