/*
 * Replaces the string shown by the assigned UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomTextGenerator : MonoBehaviour {
    public Text text;

    public void SetText(string newText) {
        text.text = newText;
    }
}
