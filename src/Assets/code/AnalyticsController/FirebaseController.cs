/*
 * Keeps one shared static instance of this component and gives callers fixed event and parameter
 * name strings to pass to the LogEvent overloads, which take no value or a named int, long, double
 * or string value.
 */
using UnityEngine;

public class FirebaseController : MonoBehaviour
{
    public static FirebaseController instance;

    public static class Events
    {
        public const string LevelStart = "level_start";
        public const string LevelEnd = "level_end";
    }

    public static class Parameters
    {
        public const string TimeInLevel = "time_in_lvl";
    }

    /// <summary>
    /// The first instance to wake becomes the shared one; any later instance removes only this
    /// component, not its GameObject, so the static reference keeps pointing at the first.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this);
        }
    }

    private void Start()
    {
    }

    public void LogEvent(string eventName)
    {
    }

    public void LogEvent(string eventName, string parameterName, int value)
    {
    }

    public void LogEvent(string eventName, string parameterName, long value)
    {
    }

    public void LogEvent(string eventName, string parameterName, double value)
    {
    }

    public void LogEvent(string eventName, string parameterName, string value)
    {
    }
}
