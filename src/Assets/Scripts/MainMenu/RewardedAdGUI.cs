/*
 * Offers a timed choice between watching a rewarded video and declining, either to continue after
 * a game over or to start a run with a bonus. Opening a panel records the offer type, pauses enemy
 * spawning and waves, and runs a five-second countdown. The video result, the decline button and
 * the countdown running out all branch on that recorded type. Deactivating the object ends the
 * countdown coroutine, since Unity stops coroutines on inactive objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum RewardedAdType
{
    Continue,
    StartWithBonus
}

public class RewardedAdGUI : MonoBehaviour
{
    public CanvasGroupAnimator rewardedInfo_Continue;
    public CanvasGroupAnimator rewardedInfo_BonusStart;
    private RewardedAdType currentAdType;
    public Image heartFill;
    public Text heartTimer;
    public Image dropFill;
    public Text dropTimer;
    private bool adAvailable;

    public void OpenContinuePanel()
    {
        rewardedInfo_Continue.gameObject.SetActive(true);
        rewardedInfo_Continue.AnimatePanel(true);
        rewardedInfo_BonusStart.SetPanel(false);
        currentAdType = RewardedAdType.Continue;
        StartCountdown();
    }

    public void OpenStarWithBonusPanel()
    {
        rewardedInfo_BonusStart.gameObject.SetActive(true);
        rewardedInfo_Continue.SetPanel(false);
        rewardedInfo_BonusStart.AnimatePanel(true);
        currentAdType = RewardedAdType.StartWithBonus;
        StartCountdown();
    }

    public void CloseRewardedAdPanel()
    {
        gameObject.SetActive(false);
    }

    public void StartCountdown()
    {
        EnemiesGenerator.instance.ActivationBugContainer(false);
        WaveController.instance.StopWaves();
        // Started by name, so the private CountDown is found through this string.
        StartCoroutine("CountDown");
        adAvailable = true;
    }

    private IEnumerator CountDown()
    {
        float timer = 0;
        float time = 5;
        heartFill.fillAmount = 1;
        dropFill.fillAmount = 1;
        while (timer < time)
        {
            timer += Time.deltaTime;
            // The fill drops linearly from 1 to 0 over the five seconds; at timer 2.5 both fills
            // read 0.5.
            heartFill.fillAmount = 1 - timer/time;
            dropFill.fillAmount = 1 - timer / time;
            // The cast truncates, so at timer 0.3 the label shows 4, not 5, and it shows 0 through
            // the last second.
            heartTimer.text = ((int)(time - timer)).ToString();
            dropTimer.text = ((int)(time - timer)).ToString();
            yield return null;
        }
        // The last frame can push timer past time and make the fill slightly negative; this sets
        // both fills to exactly zero.
        heartFill.fillAmount = 0;
        dropFill.fillAmount = 0;
        adAvailable = false;

        // Running out of time acts like declining: the summary for a continue offer, the tutorial
        // for a bonus offer.
        if (currentAdType == RewardedAdType.Continue)
        {
            GameOverGUI.instance.ShowSummaryPanelAnimation();
        }
        else
        {
            StartWithoutKillDrop();
        }
        gameObject.SetActive(false);
    }

    public void WatchVideo()
    {
        OpenAd();
    }

    private void OpenAd()
    {
        AppLovinController.instance.ShowRewardedVideo(RewardAdCallback);
    }

    /// <summary>
    /// A video that was not watched to the end takes the same path as the decline button.
    /// </summary>
    private void RewardAdCallback(bool adWasWatched)
    {
        if (adWasWatched)
        {
            RewardedContinue();
        }
        else
        {
            if (currentAdType == RewardedAdType.Continue)
            {
                DontContinue();
            }
            else
            {
                StartWithoutKillDrop();
            }
        }
    }

    private void RewardedContinue()
    {
        if (currentAdType == RewardedAdType.Continue)
        {
            MainMenuController.instance.ContinueGameWithPointAndLifes();
        }
        else
        {
            MainMenuController.instance.StartWithKillDrop();
            CloseRewardedAdPanel();
        }
    }

    public void NoThanks_OnClick()
    {
        if (currentAdType == RewardedAdType.Continue)
        {
            DontContinue();
        }
        else
        {
            StartWithoutKillDrop();
        }
    }

    private void StartWithoutKillDrop()
    {
        CloseRewardedAdPanel();
        MainMenuController.instance.OpenTutorial();
    }

    private void DontContinue()
    {
        CloseRewardedAdPanel();
        GameOverGUI.instance.ShowSummaryPanelAnimation();
    }
}
