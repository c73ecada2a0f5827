/*
 * Fades the Image on its object from its current alpha to transparent over FadeTime seconds of
 * scaled time, keeping its RGB.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadeImage : MonoBehaviour
{
    public float FadeTime = 0.5f;

    public void FadeOut()
    {
        // a hidden image has nothing to fade, and an inactive object runs no coroutine
        if (!gameObject.activeInHierarchy)
            return;

        StartCoroutine(FadeOutCoroutine());
    }

    IEnumerator FadeOutCoroutine()
    {
        Image image = GetComponent<Image>();
        Color color = image.color;
        float startAlpha = color.a;
        float timer = 0;

        while (timer < FadeTime)
        {
            timer += Time.deltaTime;
            color.a = Mathf.Lerp(startAlpha, 0, timer / FadeTime);
            image.color = color;
            yield return null;
        }
        // Ends at exactly 0, also when FadeTime is 0 and the loop never runs.
        color.a = 0;
        image.color = color;
    }
}
