using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fabric backend that prints each event to the log instead of calling Answers. A null parameters
/// dictionary still throws.
/// </summary>
public class FabricPluginPrinter : FabricPluginWrapper
{
    public FabricPluginPrinter()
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
