/*
 * Links a developer settings panel to the shared DevSettings.instance values and keeps them in
 * PlayerPrefs between sessions. ReadSettings loads each stored value into DevSettings, copies
 * those values onto the sliders and toggles, and then refreshes their number labels. GuiUpdate
 * works the other way, copying the current control states into DevSettings and the labels.
 * SaveSettings runs when the component is disabled and writes DevSettings back under the keys
 * ReadSettings reads, so a key renamed in one method must be renamed in the other.
 */
using UnityEngine;
using UnityEngine.UI;

public class MecanicsSettings : MonoBehaviour {

    [Header("Global settings")]
    public Slider creamAmountSlider;
    public Text creamAmountValueText;

    public Slider maxCreamAmountSlider;
    public Text maxCreamAmountValueText;

    public Slider creamChangeSlider;
    public Text creamChangeValueText;


    [Header("Swipe Settings")]
    public Toggle swipeAddCreamTgl;
    public Toggle swipeSubtractCreamTgl;
    public Toggle swipeDontChangeCreamTgl;
    public Slider swipeMultSlider;
    public Text swipeMultText;

    [Header("Tap settings")]
    public Toggle onlyOneKillTgl;
    public Slider tapRangeSlider;
    public Text tapRangeText;
    public Toggle tapVisibilityTgl;
    public Toggle addCreamTgl;
    public Toggle subktractCreamTgl;
    public Toggle dontChangeCreamTgl;
    public Toggle subktractCreamOnMisshitTgl;

    public Slider creamTapAmountSlider;
    public Text creamValueText;

    /// <summary>
    /// True only while ReadSettings is pushing stored values onto the controls, and GuiUpdate
    /// returns at once while it is set.
    /// </summary>
    bool isUpdating;


    /// <summary>
    /// Saves whatever DevSettings holds when the panel is disabled, which matches the controls only
    /// if GuiUpdate ran after their last change.
    /// </summary>
    private void OnDisable() {
        SaveSettings();
    }


    /// <summary>
    /// Reads every control on each call rather than just the one that changed, so DevSettings ends
    /// up matching the whole panel.
    /// </summary>
    public void GuiUpdate() {
        // Setting Slider.value or Toggle.isOn raises onValueChanged. If this method runs from
        // those events, ReadSettings would otherwise trigger it after the first control is set and
        // copy the remaining, not yet loaded controls into DevSettings.
        if (isUpdating)  return;

        creamValueText.text = creamTapAmountSlider.value.ToString();
        creamAmountValueText.text = creamAmountSlider.value.ToString();
        maxCreamAmountValueText.text = maxCreamAmountSlider.value.ToString();
        tapRangeText.text = tapRangeSlider.value.ToString();
        swipeMultText.text = swipeMultSlider.value.ToString();
        creamChangeValueText.text = creamChangeSlider.value.ToString();

        DevSettings.instance.creamAmount = creamAmountSlider.value;
        DevSettings.instance.maxCreamWallAmount = maxCreamAmountSlider.value;
        DevSettings.instance.creamChangePerFrame = creamChangeSlider.value;

        DevSettings.instance.swipeAddCream = swipeAddCreamTgl.isOn;
        DevSettings.instance.swipeSubtractCream = swipeSubtractCreamTgl.isOn;
        DevSettings.instance.swipeDontChangeCream = swipeDontChangeCreamTgl.isOn;
        DevSettings.instance.swipeMult = swipeMultSlider.value;

        DevSettings.instance.onlyOneKill = onlyOneKillTgl.isOn;
        DevSettings.instance.tapRange = tapRangeSlider.value;
        DevSettings.instance.tapVisibility = tapVisibilityTgl.isOn;
        DevSettings.instance.tapAddCream = addCreamTgl.isOn;
        DevSettings.instance.tapSubktractCream = subktractCreamTgl.isOn;
        DevSettings.instance.tapDontChangeCream = dontChangeCreamTgl.isOn;
        DevSettings.instance.tapSubktractCreamOnMisshit = subktractCreamOnMisshitTgl.isOn;
        DevSettings.instance.creamTapAmount = creamTapAmountSlider.value;
    }

    /// <summary>
    /// Loads in two steps, first PlayerPrefs into DevSettings and then DevSettings onto the
    /// controls, with the labels last so they show the final control values. A key that was never
    /// saved reads as 0, so on a first run every float is 0 and every flag is false.
    /// </summary>
    public void ReadSettings() {
        isUpdating = true;
        Debug.Log("Read MecanicsSettings");
        DevSettings.instance.creamAmount    = PlayerPrefs.GetFloat("creamAmount");
        // The key for maxCreamWallAmount is "maxCreamAmount", matching SaveSettings rather than
        // the field name.
        DevSettings.instance.maxCreamWallAmount     = PlayerPrefs.GetFloat("maxCreamAmount");
        DevSettings.instance.creamChangePerFrame    = PlayerPrefs.GetFloat("creamChangePerFrame");

        // Flags are stored as ints, and only exactly 1 reads as true, so any other int, including
        // a missing key's 0, gives false.
        DevSettings.instance.swipeAddCream        = PlayerPrefs.GetInt("swipeAddCream")       == 1 ? true : false; ;
        DevSettings.instance.swipeSubtractCream   = PlayerPrefs.GetInt("swipeSubtractCream") == 1 ? true : false; ;
        DevSettings.instance.swipeDontChangeCream = PlayerPrefs.GetInt("swipeDontChangeCream") == 1 ? true : false; ;
        DevSettings.instance.swipeMult            = PlayerPrefs.GetFloat("swipeMult");

        DevSettings.instance.onlyOneKill                 = PlayerPrefs.GetInt("onlyOneKill") == 1 ? true : false;

        DevSettings.instance.tapRange                    = PlayerPrefs.GetFloat("tapRange");
        DevSettings.instance.tapVisibility               = PlayerPrefs.GetInt("tapVisibility") == 1 ? true : false; ;
        // The tap flags drop the tap prefix in their keys, so tapAddCream is stored as "addCream".
        DevSettings.instance.tapAddCream                 = PlayerPrefs.GetInt("addCream") == 1 ? true : false; 
        DevSettings.instance.tapSubktractCream           = PlayerPrefs.GetInt("subktractCream") == 1 ? true : false;
        DevSettings.instance.tapDontChangeCream          = PlayerPrefs.GetInt("dontChangeCream") == 1 ? true : false; ;
        DevSettings.instance.tapSubktractCreamOnMisshit  = PlayerPrefs.GetInt("subktractCreamOnMisshit") == 1 ? true : false; ;
        DevSettings.instance.creamTapAmount              = PlayerPrefs.GetFloat("creamTapAmount");

        // Slider.value clamps to the slider's min and max. A stored value outside that range
        // therefore shows clamped on the slider and label, while DevSettings keeps the unclamped
        // number until GuiUpdate next runs.
        creamAmountSlider.value    = DevSettings.instance.creamAmount;
        maxCreamAmountSlider.value = DevSettings.instance.maxCreamWallAmount;
        creamChangeSlider.value    = DevSettings.instance.creamChangePerFrame;

        swipeAddCreamTgl.isOn        = DevSettings.instance.swipeAddCream;
        swipeSubtractCreamTgl.isOn   = DevSettings.instance.swipeSubtractCream;
        swipeDontChangeCreamTgl.isOn = DevSettings.instance.swipeDontChangeCream;
        swipeMultSlider.value        = DevSettings.instance.swipeMult;

        onlyOneKillTgl.isOn          = DevSettings.instance.onlyOneKill;
        tapRangeSlider.value         = DevSettings.instance.tapRange;
        tapVisibilityTgl.isOn        = DevSettings.instance.tapVisibility;
        addCreamTgl.isOn             = DevSettings.instance.tapAddCream;
        subktractCreamTgl.isOn       = DevSettings.instance.tapSubktractCream;
        dontChangeCreamTgl.isOn      = DevSettings.instance.tapDontChangeCream;
        subktractCreamOnMisshitTgl.isOn = DevSettings.instance.tapSubktractCreamOnMisshit;
        creamTapAmountSlider.value   = DevSettings.instance.creamTapAmount;

        creamValueText.text          = creamTapAmountSlider.value.ToString();
        creamAmountValueText.text    = creamAmountSlider.value.ToString();
        maxCreamAmountValueText.text = maxCreamAmountSlider.value.ToString();
        tapRangeText.text            = tapRangeSlider.value.ToString();
        swipeMultText.text           = swipeMultSlider.value.ToString();
        swipeMultText.text           = swipeMultSlider.value.ToString();
        creamChangeValueText.text    = creamChangeSlider.value.ToString();

        // Cleared only after every control and label is set, so an exception above would leave it
        // true and GuiUpdate would keep returning early.
        isUpdating = false;
    }

    /// <summary>
    /// Mirrors ReadSettings key for key, storing flags as 1 or 0 so they read back as true or
    /// false.
    /// </summary>
    void SaveSettings()  {
        Debug.Log("Save MecanicsSettings");
        // If DevSettings.instance is null when the panel is disabled, nothing is written and the
        // previously stored values remain.
        if( DevSettings.instance != null)         {
            PlayerPrefs.SetFloat("creamAmount", DevSettings.instance.creamAmount);
            PlayerPrefs.SetFloat("maxCreamAmount", DevSettings.instance.maxCreamWallAmount);
            PlayerPrefs.SetFloat("creamChangePerFrame", DevSettings.instance.creamChangePerFrame);

            PlayerPrefs.SetInt("swipeAddCream", DevSettings.instance.swipeAddCream ? 1: 0 );
            PlayerPrefs.SetInt("swipeSubtractCream", DevSettings.instance.swipeSubtractCream ? 1 : 0);
            PlayerPrefs.SetInt("swipeDontChangeCream", DevSettings.instance.swipeDontChangeCream ? 1 : 0);
            PlayerPrefs.SetFloat("swipeMult", DevSettings.instance.swipeMult);

            PlayerPrefs.SetInt("onlyOneKill", DevSettings.instance.onlyOneKill ? 1 : 0);

            PlayerPrefs.SetFloat("tapRange", DevSettings.instance.tapRange);
            PlayerPrefs.SetInt("tapVisibility", DevSettings.instance.tapVisibility ? 1 : 0);
            PlayerPrefs.SetInt("addCream", DevSettings.instance.tapAddCream ? 1 : 0);
            PlayerPrefs.SetInt("subktractCream", DevSettings.instance.tapSubktractCream ? 1 : 0);
            PlayerPrefs.SetInt("dontChangeCream", DevSettings.instance.tapDontChangeCream ? 1 : 0);
            PlayerPrefs.SetInt("subktractCreamOnMisshit", DevSettings.instance.tapSubktractCreamOnMisshit  ? 1 : 0);
            PlayerPrefs.SetFloat("creamTapAmount", DevSettings.instance.creamTapAmount );
        }
    }

}
