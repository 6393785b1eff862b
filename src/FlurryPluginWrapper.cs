/*
 * Adds session and timed-event hooks with empty defaults, so a backend that doesn't override them
 * silently ignores BIManager's StartSession, StartEvent and EndEvent calls.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class FlurryPluginWrapper : BIWrapper
{
    public virtual void StartSession(string apiKey)
    {

    }

    public virtual void LogEvent(string eventName, bool isTimed)
    {

    }

    public virtual void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {

    }

    public virtual void EndTimedEvent(string eventName)
    {

    }
}
