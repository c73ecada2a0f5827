/*
 * Binds steering and camera-shake controls to the shared DevSettings object and keeps those values
 * in PlayerPrefs between sessions. ReadSettings loads each stored value into DevSettings first and
 * then pushes it onto the matching control, while the isUpdating flag makes SetShakeType return
 * without writing. The setter methods copy control values back into DevSettings. OnDisable writes
 * the DevSettings values back under the same keys that ReadSettings reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSettings : MonoBehaviour
{
    [Header("Steering panel")]
    public Toggle accTgl;
    public Toggle afingerTgl;
    public Toggle joyTgl;
    public Toggle closestTgl;
    public Toggle strongestTgl;
    public Slider accMulti;

    [Header("Cinemachine panel")]
    public Dropdown shakeTypeDropdown;
    public Slider shakeApml;
    public Slider shakeFreq;
    public Toggle blackoutType;
    public Toggle blackoutChangeType;

    /// <summary>
    /// True only while ReadSettings sets controls, so a SetShakeType call in that window cannot
    /// copy controls that are only partly loaded.
    /// </summary>
    private bool isUpdating = false;

    /// <summary>
    /// Maps 0 to 4 onto the five steering modes; any other number leaves cameraControl unchanged.
    /// </summary>
    public void SetSteering(int s)
    {
        if (s == 0)
        {
            DevSettings.instance.cameraControl = CameraControl.Accelerometer;
        }

        if (s == 1)
        {
            DevSettings.instance.cameraControl = CameraControl.FingerFollow;
        }

        if (s == 2)
        {
            DevSettings.instance.cameraControl = CameraControl.Joystick;
        }

        if (s == 3)
        {
            DevSettings.instance.cameraControl = CameraControl.ClosestBug;
        }

        if (s == 4)
        {
            DevSettings.instance.cameraControl = CameraControl.StrongesBug;
        }
    }

    public void SetAccMultiplier()
    {
        DevSettings.instance.accMultiplier = accMulti.value;
    }

    /// <summary>
    /// Reads all five shake and blackout controls together, so a call after any single change
    /// rewrites every one of those settings.
    /// </summary>
    public void SetShakeType()
    {
        if (isUpdating)
        {
            return;
        }

        DevSettings.instance.shakeType = (ShakeType)shakeTypeDropdown.value;
        DevSettings.instance.cameraShakeAmplitude = shakeApml.value;
        DevSettings.instance.cameraShakeFreq = shakeFreq.value;

        // Toggle off selects Linear and toggle on selects Step.
        if (!blackoutType.isOn)
        {
            DevSettings.instance.blackoutType = BlackoutType.Linear;
        }
        else
        {
            DevSettings.instance.blackoutType = BlackoutType.Step;
        }

        DevSettings.instance.blackoutWaveChangeType = blackoutChangeType.isOn;
    }

    public void ReadSettings()
    {
        isUpdating = true;

        Debug.Log("Read CameraSettings");

        // PlayerPrefs returns 0 for a missing key, so on a first run steering is the enum value 0
        // and the multiplier is 0.
        DevSettings.instance.cameraControl = (CameraControl)PlayerPrefs.GetInt("steering");
        DevSettings.instance.accMultiplier = PlayerPrefs.GetFloat("accM");

        // Only the toggle for the loaded mode is switched on; a stored number matching none of the
        // five cases switches no toggle.
        switch (DevSettings.instance.cameraControl)
        {
            case CameraControl.Accelerometer:
                accTgl.isOn = true;
                break;
            case CameraControl.FingerFollow:
                afingerTgl.isOn = true;
                break;
            case CameraControl.Joystick:
                joyTgl.isOn = true;
                break;
            case CameraControl.ClosestBug:
                closestTgl.isOn = true;
                break;
            case CameraControl.StrongesBug:
                strongestTgl.isOn = true;
                break;
        }

        accMulti.value = DevSettings.instance.accMultiplier;

        // shake
        DevSettings.instance.shakeType = (ShakeType)PlayerPrefs.GetInt("shakeType");
        DevSettings.instance.cameraShakeAmplitude = PlayerPrefs.GetFloat("cameraShakeAmplitude");
        DevSettings.instance.cameraShakeFreq = PlayerPrefs.GetFloat("cameraShakeFreq");

        DevSettings.instance.blackoutType = (BlackoutType)PlayerPrefs.GetInt("blackoutType");
        // Only a stored 1 counts as true; 0, a missing key or any other number gives false.
        DevSettings.instance.blackoutWaveChangeType = PlayerPrefs.GetInt("blackoutChangeType") == 1 ? true : false;

        shakeTypeDropdown.value = (int)DevSettings.instance.shakeType;
        shakeApml.value = DevSettings.instance.cameraShakeAmplitude;
        shakeFreq.value = DevSettings.instance.cameraShakeFreq;
        
        // Any blackout type whose number is not zero turns the toggle on.
        blackoutType.isOn = ((int)DevSettings.instance.blackoutType == 0) ? false : true;
        blackoutChangeType.isOn = DevSettings.instance.blackoutWaveChangeType;

        isUpdating = false;
    }

    private void SaveSettings()
    {
        Debug.Log("Save CameraSettings");

        // Values are taken from DevSettings, not from the controls, and enums are stored as their
        // integer values.
        PlayerPrefs.SetInt("steering", (int)DevSettings.instance.cameraControl);
        PlayerPrefs.SetFloat("accM", DevSettings.instance.accMultiplier);

        PlayerPrefs.SetInt("shakeType", (int)DevSettings.instance.shakeType);
        PlayerPrefs.SetFloat("cameraShakeAmplitude", DevSettings.instance.cameraShakeAmplitude);
        PlayerPrefs.SetFloat("cameraShakeFreq", DevSettings.instance.cameraShakeFreq);

        PlayerPrefs.SetInt("blackoutType", (int)DevSettings.instance.blackoutType);
        PlayerPrefs.SetInt("blackoutChangeType", DevSettings.instance.blackoutWaveChangeType ? 1 : 0);
    }

    /// <summary>
    /// Disabling the panel is the point where values are written to PlayerPrefs.
    /// </summary>
    private void OnDisable()
    {
        SaveSettings();
    }
    
}
