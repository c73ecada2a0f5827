/*
 * Fades its object's CanvasGroup alpha in or out over a time, or sets it at once; showing
 * activates the object first, and hiding can deactivate it at the end. Each call stops the running
 * fade, so the latest request wins.
 */
using System.Collections;
using UnityEngine;

public class CanvasGroupAnimator : MonoBehaviour
{
    public float animTime = 0.3f;

    public void AnimatePanel(bool on)
    {
        AnimatePanel(on, animTime, true);
    }

    public void AnimatePanel(bool on, float time, bool deactivateWhenHidden)
    {
        if (on)
            gameObject.SetActive(true);

        StopAllCoroutines();
        StartCoroutine(AnimatePanelCoroutine(on, time, deactivateWhenHidden));
    }

    public void SetPanel(bool on)
    {
        StopAllCoroutines();
        GetComponent<CanvasGroup>().alpha = on ? 1 : 0;
        gameObject.SetActive(on);
    }

    IEnumerator AnimatePanelCoroutine(bool on, float time, bool deactivateWhenHidden)
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        // Fade-ins restart from 0, while fade-outs start at the current alpha, so hiding in the
        // middle of a fade-in continues smoothly.
        float startAlpha = on ? 0 : canvasGroup.alpha;
        float endAlpha = on ? 1 : 0;
        float timer = 0;

        canvasGroup.alpha = startAlpha;
        while (timer < time)
        {
            timer += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(startAlpha, endAlpha, timer / time);
            yield return null;
        }
        canvasGroup.alpha = endAlpha;

        if (!on && deactivateWhenHidden)
            gameObject.SetActive(false);
    }
}
