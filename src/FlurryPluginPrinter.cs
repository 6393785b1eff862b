using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flurry backend that prints each event to the log instead of calling the plugin. Timed calls fall
/// through to the base no-ops. A null parameters dictionary throws.
/// </summary>
public class FlurryPluginPrinter : FlurryPluginWrapper
{
    public FlurryPluginPrinter()
    {
    }

    public override void StartSession(string apiKey)
    {
    }
    public override void LogEvent(string eventName)
    {
        Debug.Log(eventName);
    }

    public override void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
        string logMsg = string.Empty;
        foreach (KeyValuePair<string, string> keyValuePair in parameters)
        {
            logMsg += "Key = " + keyValuePair.Key + ", Value = " + keyValuePair.Value;
        }
        Debug.Log(eventName + ": " + logMsg);
    }
}
