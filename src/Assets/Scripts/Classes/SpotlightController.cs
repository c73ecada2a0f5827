/*
 * Scales the spotlight mask between spotlightMinimumScale and spotlightMaximumScale. While the
 * game is InLevel it shrinks it a little on each physics step. Coroutines animate larger jumps,
 * started by the StartGame message or by callers. spotlightOnOff pauses the per-step shrink while
 * an animation runs, and tmpScale carries the current scale between the animations and
 * FixedUpdate. ResetSettings restores the scale captured in Awake, shows the blackout object
 * chosen in DevSettings and recolours the masks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpotlightController : MonoBehaviour {
    
    private bool spotlightOnOff = false;

    public static SpotlightController instance;

    public GameObject blackoutLinear;
    public GameObject blackoutStep;

    private float tmpScale;
    
    public bool scaleChangePossible;
    public float spotlightMinimumScale;
    public float spotlightMaximumScale;
    private float spotlightMenuScale;

    [Header("Coloring")]
    public List<SpriteRenderer> masks;
    public Color normal;
    public Color red;

    [Header("Spotlight animation")]
    public float scaleAnimTime = 1.0f;

    [Header("Spotlight constans")]
    public float scaleDownInFrame = -0.001f;


    

	void Awake () {
        if (instance == null) {
            instance = this;
        }
        else {
            Destroy(gameObject);
        }

        Messenger.AddListener("StartGame", OnStartGame);
        // The scale is read here, before Start calls ResetSettings, so every reset returns to the
        // scale the object had in the scene.
        spotlightMenuScale = transform.localScale.x;
	}

    private void Start() {
        ResetSettings();
    }

    void OnStartGame() {
        ChangeScaleAnim();
    }


    public void ResetSettings() {
        tmpScale = spotlightMenuScale;
        transform.localScale = new Vector3(tmpScale, tmpScale, 1f);
        RefreshSpotlightSettings();
        spotlightOnOff = true;
        ChangeColorToNormal();
    }

    private void FixedUpdate() {
         // Shrinks only while no animation is running; for example, with scaleDownInFrame at
         // -0.001 a scale of 1.0 becomes 0.999 on the next step and eventually stops at
         // spotlightMinimumScale.
         if( scaleChangePossible && spotlightOnOff && GameplayController.instance.gameState == GameState.InLevel) {
            tmpScale += scaleDownInFrame; 
            tmpScale = GetSafeScale(tmpScale);
            transform.localScale = new Vector3(tmpScale, tmpScale, 1f);
        }
    }

    /// <summary>
    /// The change is relative to the current scale, and the per-step shrink stays off until the
    /// coroutine finishes.
    /// </summary>
    public void ChangeScaleAnim(float scaleChange, float animTime) {
        spotlightOnOff = false;
        float newScale = transform.localScale.x + scaleChange;
        StartCoroutine(ScaleSpotLightAnim(newScale, animTime));
    }

    public void ChangeScaleAnim() {
        spotlightOnOff = false;
        // Adds the maximum to the current scale; for example, 0.5 plus a maximum of 3 gives 3.5,
        // which ScaleSpotLightAnim clamps to 3.
        float newScale = transform.localScale.x + spotlightMaximumScale;
        StartCoroutine(ScaleSpotLightAnim(newScale, scaleAnimTime));
    }



    public void AnimateSpotlight(float proportion) {
        spotlightOnOff = false;
        StartCoroutine(ScaleSpotLight(proportion, scaleAnimTime));
    }

    /// <summary>
    /// Eases from the current scale to the clamped target over animTime. It then stores the exact
    /// target in tmpScale, so FixedUpdate resumes shrinking from there rather than from a stale
    /// value.
    /// </summary>
    IEnumerator ScaleSpotLightAnim(float newScale, float animTime) {
        float startScale = transform.localScale.x;
        float timer = 0f;
        float maxScale = GetSafeScale(newScale);
        
        while( timer < animTime) {
            timer += Time.deltaTime;
            var tmpScale = Mathf.Lerp(startScale, maxScale , timer / animTime);
            transform.localScale = new Vector3(tmpScale, tmpScale, 1f);
            yield return null;
        }

        transform.localScale = new Vector3(maxScale, maxScale, 1f);
        this.tmpScale = maxScale;
        spotlightOnOff = true;
    }

    IEnumerator ScaleSpotLight(float proportion, float animTime) {
        float startScale = transform.localScale.x;
        float timer = 0f;
        // A proportion of 0 gives the maximum scale and 1 gives the minimum; for example, with a
        // minimum of 1, a maximum of 3 and a proportion of 0.25 the target is 2.5. Mathf.Lerp
        // clamps the factor, so the target stays inside the range.
        float maxScale = Mathf.Lerp(spotlightMinimumScale, spotlightMaximumScale, 1f - proportion);

        while (timer < animTime) {
            timer += Time.deltaTime;
            var tmpScale = Mathf.Lerp(startScale, maxScale, timer / animTime);
            transform.localScale = new Vector3(tmpScale, tmpScale, 1f);
            yield return null;
        }

        transform.localScale = new Vector3(maxScale, maxScale, 1f);
        this.tmpScale = maxScale;
        spotlightOnOff = true;
    }

    public void RefreshSpotlightSettings() {
        // Only one of the two blackout objects is active at a time, chosen by the blackout type in
        // DevSettings.
        if( DevSettings.instance.blackoutType == BlackoutType.Linear ) {
            blackoutLinear.SetActive(true);
            blackoutStep.SetActive(false);
        }else {
            blackoutLinear.SetActive(false);
            blackoutStep.SetActive(true);
        }
    }

    float GetSafeScale( float scaleToCheck ) {
        // Clamps into the range; for example, with a minimum of 1 and a maximum of 3, 5 becomes 3,
        // 0.5 becomes 1 and 2 stays 2.
        float maxChekedScale = scaleToCheck <= spotlightMaximumScale ? scaleToCheck : spotlightMaximumScale;
        float miCheckedScale = scaleToCheck >= spotlightMinimumScale ? maxChekedScale : spotlightMinimumScale;

        return miCheckedScale;
    }

    internal void ChangeColorToRed() {
        foreach( var mask in masks) {
            mask.color = red;
        }
    }

    internal void ChangeColorToNormal( ) {
        foreach( var mask in masks) {
            mask.color = normal;
        }
    }
}
