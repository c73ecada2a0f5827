/*
 * Binds pupil, eye-shake and look-correction controls to the shared DevSettings object and keeps
 * those values in PlayerPrefs. GuiUpdate copies every control into DevSettings, and ReadSettings
 * loads the stored values into DevSettings and then onto the controls. While ReadSettings runs,
 * isUpdating makes GuiUpdate return at once. OnDisable saves the DevSettings values back under the
 * same keys.
 */
using UnityEngine;
using UnityEngine.UI;

public class EyeSettings : MonoBehaviour
{
    public Toggle pupilLightDependent;
    public Slider pupilBlend;

    public Toggle eyeShakeOn;
    public Slider eyeShakeAmpl;
    public Slider eyeShakeFreq;

    public Toggle lookCorrectionOn;
    public Slider lookCorrectionAngle;


    /// <summary>
    /// Set for the span of ReadSettings so GuiUpdate skips copying controls while they are being
    /// filled.
    /// </summary>
    private bool isUpdating = false;

    private void OnDisable()
    {
        SaveSettings();
    }

    #region Update
    /// <summary>
    /// Copies all seven control values at once, whichever control changed.
    /// </summary>
    public void GuiUpdate()
    {
        if (isUpdating)
        {
            return;
        }

        // update pupil settings
        DevSettings.instance.pupilIsLightDependent = pupilLightDependent.isOn;
        DevSettings.instance.pupilBlend = pupilBlend.value;

        DevSettings.instance.eyeShakeOn = eyeShakeOn.isOn;
        DevSettings.instance.eyeShakeAmpl = eyeShakeAmpl.value;
        DevSettings.instance.eyeShakeFreq = eyeShakeFreq.value;

        DevSettings.instance.lookCorrectionOn = lookCorrectionOn.isOn;
        DevSettings.instance.lookCorrectionAngle = lookCorrectionAngle.value;
    }
    #endregion


    #region Save/read

    public void ReadSettings()
    {
        isUpdating = true;
        Debug.Log("Read EyeSettings");

        // Booleans are stored as 1 or 0; a missing key reads as 0, so it gives false here and 0
        // for the float settings.
        DevSettings.instance.pupilIsLightDependent = PlayerPrefs.GetInt("pupilIsLightDependent") == 1 ? true : false;
        DevSettings.instance.pupilBlend = PlayerPrefs.GetFloat("pupilBlend");

        DevSettings.instance.eyeShakeOn = PlayerPrefs.GetInt("eyeShakeOn") == 1 ? true : false;
        DevSettings.instance.eyeShakeAmpl = PlayerPrefs.GetFloat("eyeShakeAmpl");
        DevSettings.instance.eyeShakeFreq = PlayerPrefs.GetFloat("eyeShakeFreq");

        DevSettings.instance.lookCorrectionOn = PlayerPrefs.GetInt("lookCorrectionOn") == 1 ? true : false;
        DevSettings.instance.lookCorrectionAngle = PlayerPrefs.GetFloat("lookCorrectionAngle");

        // Controls are filled one at a time after every field is loaded; without isUpdating, a
        // GuiUpdate run right after the pupil toggle is set would copy the old pupilBlend slider
        // value over the value just loaded.
        pupilLightDependent.isOn = DevSettings.instance.pupilIsLightDependent;
        pupilBlend.value = DevSettings.instance.pupilBlend;

        eyeShakeOn.isOn = DevSettings.instance.eyeShakeOn;
        eyeShakeAmpl.value = DevSettings.instance.eyeShakeAmpl;
        eyeShakeFreq.value = DevSettings.instance.eyeShakeFreq;

        lookCorrectionOn.isOn = DevSettings.instance.lookCorrectionOn;
        lookCorrectionAngle.value = DevSettings.instance.lookCorrectionAngle;

        isUpdating = false;
    }

    /// <summary>
    /// Writes from DevSettings rather than from the controls, using the keys ReadSettings reads,
    /// with booleans as 1 or 0.
    /// </summary>
    private void SaveSettings()
    {
        Debug.Log("Save EyeSettings");

        PlayerPrefs.SetInt("pupilIsLightDependent", DevSettings.instance.pupilIsLightDependent ? 1 : 0);
        PlayerPrefs.SetFloat("pupilBlend", DevSettings.instance.pupilBlend);

        PlayerPrefs.SetInt("eyeShakeOn", DevSettings.instance.eyeShakeOn ? 1 : 0);
        PlayerPrefs.SetFloat("eyeShakeAmpl", DevSettings.instance.eyeShakeAmpl);
        PlayerPrefs.SetFloat("eyeShakeFreq", DevSettings.instance.eyeShakeFreq);

        PlayerPrefs.SetInt("lookCorrectionOn", DevSettings.instance.lookCorrectionOn ? 1 : 0);
        PlayerPrefs.SetFloat("lookCorrectionAngle", DevSettings.instance.lookCorrectionAngle);
    }


    #endregion
}
