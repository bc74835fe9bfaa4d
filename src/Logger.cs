using System;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Does logging.
/// </summary>
public class Logger : MonoBehaviour
{
    /// <summary>
    /// Logs the messages inside DEBUGLOGGING compilation conditional
    /// </summary>
    /// <param name="debugMessage">
    /// A <see cref="System.String"/>
    /// </param>
    [Conditional("DEBUGLOGGING")]
    public static void DebugLog(string debugMessage)
    {
        UnityEngine.Debug.Log(debugMessage);
    }
}
