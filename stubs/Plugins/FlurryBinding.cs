// Stand-in for the Flurry analytics binding: there is no analytics service here, so each call is
// written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FlurryBinding
{
    private static string Format(Dictionary<string, string> parameters)
    {
        return parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
    }

    /// <summary>
    /// The API key is ignored, where the real binding uses it to open an analytics session for the
    /// app.
    /// </summary>
    public static void startSession(string apiKey) { Debug.Log("Flurry: start session"); }
    public static void logEvent(string eventName, bool isTimed) { Debug.Log("Flurry: event " + eventName + (isTimed ? " (timed)" : "")); }
    public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        Debug.Log("Flurry: event " + eventName + Format(parameters) + (isTimed ? " (timed)" : ""));
    }
    public static void endTimedEvent(string eventName) { Debug.Log("Flurry: end " + eventName); }
    public static void endTimedEvent(string eventName, Dictionary<string, string> parameters) { Debug.Log("Flurry: end " + eventName + Format(parameters)); }
}
