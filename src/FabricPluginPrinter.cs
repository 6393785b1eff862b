using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fabric backend that never calls Answers. Nothing is reported when it is used. A null parameters
/// dictionary still throws.
/// </summary>
public class FabricPluginPrinter : FabricPluginWrapper
{
    public FabricPluginPrinter()
    {
    }
    public override void LogEvent(string eventName)
    {
    }

    public override void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
        string logMsg = string.Empty;
        foreach (KeyValuePair<string, string> keyValuePair in parameters)
        {
            logMsg += "Key = " + keyValuePair.Key + ", Value = " + keyValuePair.Value;
        }
    }
}
