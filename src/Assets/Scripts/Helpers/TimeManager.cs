/*
 * Sets Time.timeScale to slowMotionTimeScale and back to 1 after the given seconds, which Invoker
 * counts in real time so the slowdown does not stretch them.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    public static TimeManager instance;

    public float slowMotionTimeScale = 0.3f;

    private void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void SlowMotionForTime(float seconds)
    {
        Time.timeScale = slowMotionTimeScale;
        Invoker.InvokeDelayed(() => Time.timeScale = 1f, seconds);
    }
}
