/*
 * Displays a combo multiplier as text and, once at start, picks an animator combo level from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboText : MonoBehaviour {
    public float TimeToLive;
    public ComboType ComboType;
    public int[] ComboLevels;

    [HideInInspector]
    public int ComboMultiplier;

    private CustomTextGenerator _multiplierTextGenerator;
    private Animator _animator;

    void Start() {
        _animator = GetComponent<Animator>();
        _multiplierTextGenerator = GetComponentInChildren<CustomTextGenerator>();
        _multiplierTextGenerator.SetText(ComboMultiplier.ToString());

        // Scans from the last level down; with levels {2,5,10} and multiplier 7, index 1 is set,
        // and below 2 nothing is set.
        for (int i = ComboLevels.Length - 1; i >= 0; i--) {
            if (ComboMultiplier >= ComboLevels[i]) {
                _animator.SetInteger("ComboLevel", i);
                break;
            }
        }
    }

    private void Hide() {
    }
}
