/*
 * Wraps the AppLovin ad SDK in a singleton that starts the SDK, shows ads and turns SDK events
 * into game state. Start preloads an interstitial and a rewarded ad and registers this
 * GameObject's name so the SDK sends event strings to onAppLovinEventReceived. Rewarded video and
 * privacy consent run coroutines that wait on shared bool flags: the request sets a flag, then an
 * SDK event or outside code clears it and the result is passed on. Banners and interstitials are
 * held back early in play, using AdMobController's session count and AdMobConfiguration's minute
 * threshold. Impressions, clicks and rewards are logged through EventsController.
 */
using System;
using System.Collections;
using UnityEngine;

public class AppLovinController : MonoBehaviour
{
    public static AppLovinController instance;
    private const string SDKKey = "YOUR_APPLOVIN_SDK_KEY";

    public bool WaitingForPrivacyPolicyAnswer;
    public bool PrivacyPolicyAnswer;

    private bool _waitingForRewardedVideo;
    private bool _rewardedVideoAnswer;

    private WaitWhile _waitForRewardedVideoToEnd;
    private WaitForSeconds _waitForRewardedVideoDelay;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // Destroy(this) removes only this component, leaving the duplicate's GameObject alive.
            Destroy(this);
        }
    }

    private void Start()
    {
        AppLovin.InitializeSdk();
        AppLovin.SetTestAdsEnabled("true");

        AppLovin.PreloadInterstitial(null);
        AppLovin.LoadRewardedInterstitial(null);
        // Events arrive as Unity messages addressed to this GameObject by name, so renaming it at
        // runtime would break delivery.
        AppLovin.SetUnityAdListener(gameObject.name);

        // Both yield instructions are cached and reused on every rewarded show. WaitWhile checks
        // the lambda each frame. They exist only after Start, so ShowRewardedVideo must not run
        // earlier.
        _waitForRewardedVideoToEnd = new WaitWhile(() => _waitingForRewardedVideo);
        _waitForRewardedVideoDelay = new WaitForSeconds(0.5f);
    }

    public bool IsRewardedAdAvailable()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        if (!AppLovin.IsPreloadedInterstitialVideo())
        {
            // When no ad is ready, a new load is started so that a later call can return true.
            AppLovin.LoadRewardedInterstitial(null);
            return false;
        }
        else
        {
            return true;
        }
    }

    public void RequestPrivacyPolicy()
    {
        StartCoroutine(PrivacyPolicyCoroutine());
    }

    private IEnumerator PrivacyPolicyCoroutine()
    {
        // Outside code must set PrivacyPolicyAnswer and then clear this public flag. The consent
        // is then passed as the bool's string form, "True" or "False".
        WaitingForPrivacyPolicyAnswer = true;
        yield return new WaitWhile(() => WaitingForPrivacyPolicyAnswer);
        AppLovin.SetHasUserConsent(PrivacyPolicyAnswer.ToString());
    }

    public void ShowBanner()
    {
        // Ads are skipped only while both conditions hold. Example: SessionsStarted 1, 3 minutes
        // elapsed, threshold 5 gives 3 < 5, so nothing is shown. From the second session on, ads
        // always show.
        if (AdMobController.instance.SessionsStarted < 2 && Time.realtimeSinceStartup / 60f < AdMobConfiguration.instance.ShowBannerAfterMinutes)
        {
            return;
        }

        AppLovin.ShowAd(-10000, -50000);
    }

    public void HideBanner()
    {
        AppLovin.HideAd();
    }

    public void ShowRewardedVideo(Action<bool> callback)
    {
        AppLovin.ShowRewardedInterstitial();

        StartCoroutine(RewardedVideoCoroutine(callback));
    }

    private IEnumerator RewardedVideoCoroutine(Action<bool> callback)
    {
        // The answer is reset first so a previous video's result cannot leak into this callback.
        // It stays false unless REWARDAPPROVED arrives.
        _waitingForRewardedVideo = true;
        _rewardedVideoAnswer = false;
        yield return _waitForRewardedVideoToEnd;
        // Because the answer is read only after this half-second delay, a REWARDAPPROVED that
        // arrives soon after HIDDENREWARDED still yields true.
        yield return _waitForRewardedVideoDelay;

        callback.Invoke(_rewardedVideoAnswer);
    }

    public void ShowInterstitial()
    {
        if (AdMobController.instance.SessionsStarted < 2 && Time.realtimeSinceStartup / 60f < AdMobConfiguration.instance.ShowBannerAfterMinutes)
        {
            return;
        }

        AppLovin.ShowInterstitial();
    }

    #region events
    /// <summary>
    /// Event names the switch does not list fall through and are ignored.
    /// </summary>
    private void onAppLovinEventReceived(string @event)
    {
        switch (@event)
        {
            case "LOADEDINTER":
            case "LOADEDREWARDED":
            case "LOADINTERFAILED":
            case "LOADREWARDEDFAILED":
                break;
            case "LOADEDBANNER":
                break;
            case "LOADBANNERFAILED":
                break;
            case "DISPLAYEDINTER":
                EventsController.instance.LogEvent("ad_impression", Parameter.AdType, "interstitial");
                break;
            case "DISPLAYEDREWARDED":
                EventsController.instance.LogEvent("ad_impression", Parameter.AdType, "rewarded");
                break;
            case "DISPLAYEDBANNER":
                EventsController.instance.LogEvent("ad_impression", Parameter.AdType, "banner");
                break;
            case "CLICKED":
                EventsController.instance.LogEvent("ad_click");
                break;
            case "HIDDENBANNER":
                break;
            case "HIDDENINTER":
                // The ad is reloaded on close so the next ShowInterstitial has one ready.
                AppLovin.PreloadInterstitial(null);
                break;
            case "HIDDENREWARDED":
                // Closing ends the rewarded wait whether or not a reward came, and queues the next
                // rewarded ad.
                _waitingForRewardedVideo = false;
                AppLovin.LoadRewardedInterstitial(null);
                break;
            case "VIDEOBEGAN":
            case "VIDEOSTOPPED":
                break;
            case "REWARDAPPROVED":
                _rewardedVideoAnswer = true;
                _waitingForRewardedVideo = false;
                EventsController.instance.LogEvent("ad_reward");
                break;
            case "REWARDREJECTED":
            case "REWARDTIMEOUT":
            case "USERCLOSEDEARLY":
            case "DISPLAYFAILED":
                // Every failure outcome ends the waiting coroutine with false.
                _rewardedVideoAnswer = false;
                _waitingForRewardedVideo = false;
                break;
            case "REWARDAPPROVEDINFO":
                break;
            case "OPENEDFULLSCREEN":
            case "CLOSEDFULLSCREEN":
            case "LEFTAPPLICATION":
                break;
        }
    }
    #endregion
}
