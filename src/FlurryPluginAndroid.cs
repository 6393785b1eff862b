/*
 * Forwards sessions and events to Prime31's FlurryAnalytics. The BIWrapper overloads always log
 * untimed events, the timed overloads pass isTimed through, and EndTimedEvent closes an event by
 * name.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;

public class FlurryPluginAndroid : FlurryPluginWrapper
{
    public FlurryPluginAndroid()
    {
    }

    public override void StartSession(string apiKey)
    {
        FlurryAnalytics.startSession(apiKey, true);
    }

    public override void LogEvent(string eventName)
    {
        FlurryAnalytics.logEvent(eventName, false);
    }

    public override void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
        // Parameters are passed on unchanged as string pairs, unlike the Fabric backend, which
        // copies them.
        FlurryAnalytics.logEvent(eventName, parameters, false);
    }

    public override void LogEvent(string eventName, bool isTimed)
    {
        FlurryAnalytics.logEvent(eventName, isTimed);
    }

    public override void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        FlurryAnalytics.logEvent(eventName, parameters, isTimed);
    }

    public override void EndTimedEvent(string eventName)
    {
        FlurryAnalytics.endTimedEvent(eventName);
    }
}
