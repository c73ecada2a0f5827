using UnityEngine;

using System;
using System.Collections.Generic;
using PaperPlaneTools;

public class AdMobController : MonoBehaviour
{
    public static AdMobController instance;

    public const string appId =
#if UNITY_ANDROID
        "ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX";
#elif UNITY_IPHONE
        "ca-app-pub-3940256099942544~1458002511";
#else
        "unexpected_platform";
#endif
    
    private const string PP_HasEUConcestAnswer = "AD_EUC";
    private const string PP_EUConcestAnswer = "AD_EUCA";
    private const string PP_SessionsStarted = "AD_SS";

    private const string EUConcestAlert_Title = "Welcome to Eye Defender!";
    private const string EUConcestAlert_Message =
        "Before you start slicing through the nasty bugs, we’d like to ask for your consent to use your device’s data. We will be using the data to improve gameplay mechanics, application stability, and showing relevant ads. You can always review your settings at a later time.\r\n\r\nI accept Pelletec’s privacy policy: https://www.pelletecstudio.example/privacy-policy\r\nI consent to Pelletec’s use of my data to optimize the services offered to me and to show me relevant ads.\r\n";
    
    [HideInInspector]
    public bool HasUserConcest;
    
    [HideInInspector]
    public int SessionsStarted;

    private bool _waitingForRewardedVideo;
    private bool _rewardedVideoAnswer;

    private WaitWhile _waitForRewardedVideoToEnd;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
        {
            Destroy(this);
            return;
        }

        if (PlayerPrefs.GetInt(PP_HasEUConcestAnswer, 0) == 0)
        {
            ShowEUConcestDialog();
        }
        else
            HasUserConcest = PlayerPrefs.GetInt(PP_EUConcestAnswer, 0) == 1;
        
        SessionsStarted = PlayerPrefs.GetInt(PP_SessionsStarted, 0) + 1;
        PlayerPrefs.SetInt(PP_SessionsStarted, SessionsStarted);
    }

    void Start()
    {
    }

    #region Banner

    public void ShowBanner()
    {
    }

    public void HideBanner()
    {
    }

    #endregion


    #region interstitial

    public void PreloadInterstitial()
    {
    }

    public void ShowInterstitial()
    {
    }
    
    private void CleanUpInterstitial(object sender, EventArgs e)
    {
    }

    #endregion

    #region rewarded
    public bool IsRewardedAdAvailable()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return false;
        
        return true;
    }
    
    public void PreloadRewardedVideo()
    {							
		string rewardedAdId = BuildConfiguration.instance.BuildType == BuildType.Release
					?
#if UNITY_IPHONE
					AdMobConfiguration.instance.IOS_RewardedId
#elif UNITY_ANDROID
					AdMobConfiguration.instance.Android_RewardedId
#else
					"unexpected_platform"
#endif
					: "ca-app-pub-3940256099942544/5224354917";
    }

    public void ShowRewardedVideo(Action<bool> callback)
    {
       
    }
    
    void HandleRewardBasedVideoClosed(object sender, EventArgs e)
    {
        _waitingForRewardedVideo = false;
    }

    #endregion

    #region EU Concest
    
    public void ShowEUConcestDialog()
    {
        Alert alert = new Alert(EUConcestAlert_Title, EUConcestAlert_Message);
        alert.SetPositiveButton("Yes", () => { EUConcestOk(); });
        alert.SetNegativeButton("No", () => { EUConcestNope(); });
        
        alert.SetNeutralButton("Privacy Policy", () => { EUConcestShowPrivacyPolicy();});
                
        AlertAndroidOptions androidOptions = new AlertAndroidOptions();
        androidOptions.Cancelable = false;
        AlertIOSOptions iOSOptions = new AlertIOSOptions();
        iOSOptions.PreferableButton = Alert.ButtonType.Positive;
        alert.SetOptions(new List<object>
        {
            androidOptions, iOSOptions
        });

        alert.Show();
    }

    private void EUConcestOk()
    {
        Time.timeScale = 1f;
        HasUserConcest = true;
        PlayerPrefs.SetInt(PP_HasEUConcestAnswer, 1);
        PlayerPrefs.SetInt(PP_EUConcestAnswer, 1);
    }

    private void EUConcestShowPrivacyPolicy()
    {
        Time.timeScale = 1f;
        Application.OpenURL("https://www.pelletecstudio.example/privacy-policy");
        ShowEUConcestDialog();
    }

    private void EUConcestNope()
    {
        Time.timeScale = 1f;
        PlayerPrefs.SetInt(PP_HasEUConcestAnswer, 1);
        PlayerPrefs.SetInt(PP_EUConcestAnswer, 0);
    }

    #endregion
}
