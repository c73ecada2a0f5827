/*
 * Tuning values on one scene object, reached through a static instance claimed by the first Awake;
 * CreamManager reads the cream rules here and TouchInput the tap rules.
 */
using UnityEngine;

// The tuning that the dev settings panels change.
public class DevSettings : MonoBehaviour {

    public static DevSettings instance;

    [Header("Global settings")]
    public float creamAmount = 10;
    /// <summary>
    /// Supply cap: growth and swipe rewards clamp to it, and the gauge shows cream divided by it.
    /// </summary>
    public float maxCreamWallAmount = 10;
    public float creamChangePerFrame = 0.02f;

    [Header("Swipe Settings")]
    public bool swipeAddCream = true;
    public bool swipeSubtractCream;
    public bool swipeDontChangeCream;
    public float swipeMult = 1;

    [Header("Tap settings")]
    public bool onlyOneKill = true;
    public float tapRange = 1;
    public bool tapVisibility;
    public bool tapAddCream;
    public bool tapSubktractCream;
    public bool tapDontChangeCream = true;
    public bool tapSubktractCreamOnMisshit;
    public float creamTapAmount = 1;

    [Header("Camera")]
    public CameraControl cameraControl = CameraControl.ClosestBug;
    public float accMultiplier = 1;
    public ShakeType shakeType;
    public float cameraShakeAmplitude = 1;
    public float cameraShakeFreq = 1;
    public BlackoutType blackoutType = BlackoutType.Linear;
    public bool blackoutWaveChangeType;

    [Header("Eye")]
    public bool pupilIsLightDependent;
    public float pupilBlend;
    public bool eyeShakeOn;
    public float eyeShakeAmpl;
    public float eyeShakeFreq;
    public bool lookCorrectionOn;
    public float lookCorrectionAngle;

    void Awake() {
        if (instance == null) {
            instance = this;
        }
    }
}
