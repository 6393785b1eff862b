/*
 * Base for analytics backends: log an event by name alone or with string parameters.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BIWrapper
{
    public abstract void LogEvent(string eventName);
    public abstract void LogEvent(string eventName, Dictionary<string, string> parameters);
}
