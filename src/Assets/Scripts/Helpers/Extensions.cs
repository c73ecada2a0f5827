/*
 * Extension helpers for clearing a transform's children and for delayed calls run as a coroutine
 * on the given behaviour.
 */
using System;
using System.Collections;
using UnityEngine;

public static class Extensions
{
    public static void DestroyAllChildren(this Transform transform)
    {
        // Destroy acts at the end of the frame, so the loop still sees every child.
        foreach (Transform child in transform)
            UnityEngine.Object.Destroy(child.gameObject);
    }

    // Calls the action after delay seconds of game time.
    public static void Invoke(this MonoBehaviour behaviour, Action action, float delay)
    {
        behaviour.StartCoroutine(InvokeAfter(action, delay));
    }

    private static IEnumerator InvokeAfter(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
