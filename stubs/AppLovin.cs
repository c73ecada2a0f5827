// Stand-in for the AppLovin ad SDK (an ad service, not rebuilt; not AppLovin's code): a test-ad network.
// A loaded ad is available, showing one plays the test ad to its end, and the SDK's events reach the
// listener object through SendMessage("onAppLovinEventReceived") on a later frame, never inside the call.
using UnityEngine;

public static class AppLovin
{
    const int TestAdFrames = 60;
    static string listener;
    static bool rewardedLoaded, interstitialLoaded;

    internal static void Reset()
    {
        listener = null;
        rewardedLoaded = interstitialLoaded = false;
    }

    /// <summary>
    /// These calls do nothing here, while the real SDK initializes and records the test-ad and
    /// consent settings.
    /// </summary>
    public static void InitializeSdk() { }
    public static void SetTestAdsEnabled(string enabled) { }
    public static void SetHasUserConsent(string consent) { }
    public static void SetUnityAdListener(string gameObjectName) => listener = gameObjectName;

    public static void PreloadInterstitial(string zoneId)
    {
        interstitialLoaded = true;
        Answer("LOADEDINTER", 1);
    }

    public static void LoadRewardedInterstitial(string zoneId)
    {
        rewardedLoaded = true;
        Answer("LOADEDREWARDED", 1);
    }

    public static bool IsPreloadedInterstitialVideo() => rewardedLoaded;

    public static void ShowAd(float x, float y) => Answer("DISPLAYEDBANNER", 1);
    public static void HideAd() => Answer("HIDDENBANNER", 1);

    public static void ShowInterstitial()
    {
        if (!interstitialLoaded) { Answer("DISPLAYFAILED", 1); return; }
        interstitialLoaded = false;
        Debug.Log("[Test ad] interstitial");
        Answer("DISPLAYEDINTER", 1);
        Answer("HIDDENINTER", TestAdFrames);
    }

    public static void ShowRewardedInterstitial()
    {
        if (!rewardedLoaded) { Answer("DISPLAYFAILED", 1); return; }
        rewardedLoaded = false;
        Debug.Log("[Test ad] rewarded video");
        Answer("DISPLAYEDREWARDED", 1);
        Answer("VIDEOBEGAN", 1);
        Answer("VIDEOSTOPPED", TestAdFrames);
        Answer("REWARDAPPROVED", TestAdFrames);
        Answer("HIDDENREWARDED", TestAdFrames);
    }

    static void Answer(string @event, int frames) =>
        Engine.Later(frames, () => GameObject.Find(listener)?.SendMessage("onAppLovinEventReceived", @event));
}
