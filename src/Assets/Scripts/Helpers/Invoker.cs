using System;
using System.Collections;
using UnityEngine;

// Delayed calls in real time (they run while Time.timeScale is 0); needs its one object in the scene.
public class Invoker : MonoBehaviour
{
    public static Invoker instance;

    private void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public static void InvokeDelayed(Action action, float seconds)
    {
        instance.StartCoroutine(InvokeAfter(action, seconds));
    }

    private static IEnumerator InvokeAfter(Action action, float seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        action();
    }
}
