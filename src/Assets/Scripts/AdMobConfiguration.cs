/*
 * Holds per-platform rewarded-ad ids and a banner delay in minutes, reachable through a static
 * instance.
 */
using UnityEngine;

public class AdMobConfiguration : MonoBehaviour
{
    public static AdMobConfiguration instance;

    public string IOS_RewardedId;
    public string Android_RewardedId;
    public float ShowBannerAfterMinutes = 5;

    void Awake()
    {
        // Only the first copy to wake becomes the static instance.
        if (instance == null)
            instance = this;
    }
}
