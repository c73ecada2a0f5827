/*
 * Pressing M plays a single blink on the skinned mesh by driving blend shape 0 from 0 to 100,
 * holding it closed, then back to 0 inside a coroutine. The isAnimating flag ignores further
 * presses until that coroutine clears it at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EyeBoneController : MonoBehaviour {
    [Header("Blink")]
    public SkinnedMeshRenderer smr;
    bool isAnimating;

    public float closingTime = 0.1f;
    public float closedTime = 0.05f;
    public float openingTime = 0.15f;

    private void Update() {
        if( Input.GetKeyDown(KeyCode.M) && !isAnimating && smr != null) {
            Blink();
        }
    }

    private void Blink() {
        isAnimating = true;
        StartCoroutine(BlinAnim());
    }

    IEnumerator BlinAnim() {
        float timer = 0f;

        while( timer < closingTime) {
            timer += Time.deltaTime;
            // The ratio can pass 1 on the last frame, but Mathf.Lerp clamps it, so the weight
            // stops at 100.
            smr.SetBlendShapeWeight(0, Mathf.Lerp(0,100, timer / closingTime));
            yield return null;
        }

        yield return new WaitForSeconds(closedTime);

        timer = 0f;
        while( timer < openingTime ) {
            timer += Time.deltaTime;
            smr.SetBlendShapeWeight(0, Mathf.Lerp(100, 0, timer / openingTime));
            yield return null;
        }

        // Sets the open weight even when openingTime is zero or less and the loop above never
        // runs.
        smr.SetBlendShapeWeight(0, 0f);

        isAnimating = false;
    }

    private void OnGUI() {
        GUI.Label(new Rect(10, 10, 100, 20), "M - mrugnij");
    }
}
