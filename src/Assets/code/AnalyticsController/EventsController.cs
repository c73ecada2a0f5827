/*
 * Builds a request from an event name and its parameters, stamped with the device identifier and
 * the current Unix time in seconds, and writes it to the log as JSON through JsonUtility. The
 * three shorter overloads wrap their arguments in a Parameter array and pass it to the last one.
 */
using UnityEngine;

// Analytics events, written as JSON to the log (the backend is not rebuilt).
public class EventsController : MonoBehaviour
{
    public static EventsController instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void LogEvent(string eventName)
    {
        LogEvent(eventName, new Parameter[0]);
    }

    public void LogEvent(string eventName, string parameterName, string value)
    {
        LogEvent(eventName, new[] { new Parameter(parameterName, value) });
    }

    public void LogEvent(string eventName, string parameterName, double value)
    {
        LogEvent(eventName, new[] { new Parameter(parameterName, value) });
    }

    public void LogEvent(string eventName, Parameter[] parameters)
    {
        var request = new PostEventRequest
        {
            UserId = SystemInfo.deviceUniqueIdentifier,
            EventType = eventName,
            TimeStamp = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            Parametrs = parameters
        };

        Debug.Log(JsonUtility.ToJson(request));
    }
}
