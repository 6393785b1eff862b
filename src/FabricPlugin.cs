/*
 * Sends events to Fabric Answers as custom events, copying string parameters into the
 * object-valued dictionary that LogCustom receives.
 */
using UnityEngine;

using Fabric.Answers;
using System.Collections.Generic;

public class FabricPlugin : FabricPluginWrapper
{
    public FabricPlugin()
    {
    }

    public override void LogEvent(string eventName)
    {
        Answers.LogCustom(eventName, null);
    }

    public override void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
        Dictionary<string, object> fabricParams = new Dictionary<string, object>();
        // A null parameters dictionary throws here.
        foreach (KeyValuePair<string, string> keyValuePair in parameters)
        {
            fabricParams.Add(keyValuePair.Key, keyValuePair.Value);
        }
        Answers.LogCustom(eventName, fabricParams);
    }
}
