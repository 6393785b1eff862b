/*
 * Fans analytics events out to a Flurry backend and a Fabric backend. Initialize, inherited from
 * BaseSingletonObject, starts the Flurry session and registers both backends in biWrappers. The
 * LogEvent overloads then send each event's ToString name, with up to three name/value pairs, to
 * every registered backend. StartEvent and EndEvent call the Flurry field directly, so they don't
 * depend on biWrappers and Fabric never sees timed events.
 */
using UnityEngine;
using System.Collections.Generic;

public class BIManager
    : BaseSingletonObject
{
    /// <summary>
    /// Enum members are sent by name, so renaming a member changes the event name that is recorded.
    /// </summary>
    public enum APPLICATION
    {
        FIRST_APPLICATION_START = 0,
        APPLICATION_START = 1,
        PLAY_START = 2,
        PLAY_END = 3,
        PLAY_EXCELENTE = 4,
        PLAY_HIT = 5,
    }

    public enum CHARACTER
    {
        CHARACTER_SELECTED = 0,
        CHARACTER_UNLOCKED = 1,
    }

    public enum END_MENU
    {
        END_CHARACTER = 0,
        END_REPEAT = 1,
        END_AD_CLICK = 2,
        END_CHARACTER_BACK = 3,
        SHOW_AD = 4,
    }

    public enum MAIN_MENU
    {
        MENU_PLAY = 0,
        MENU_CHARACTER = 1,
        MENU_CHARACTER_BACK = 2,
    }

    public enum TIME_EVENT
    {
        PLAY_DURATION = 0,
    }

    private FlurryPluginWrapper _flurryBAImplementation;
    private FabricPluginWrapper _fabricBAImplementation;
    private List<BIWrapper> biWrappers;

    /// <summary>
    /// Creates both backends but registers neither; until Initialize runs, biWrappers is empty and
    /// every LogEvent call does nothing.
    /// </summary>
    public BIManager()
    {
        biWrappers = new List<BIWrapper>();
        _fabricBAImplementation = new FabricPlugin();
        _flurryBAImplementation = new FlurryPluginAndroid();
    }

    ~BIManager()
    {
        _flurryBAImplementation = null;
    }

    protected override void InitInternal()
    {
        base.InitInternal();
        StartSession();
    }

    protected override void DeinitInternal()
    {
        // Initialize calls DeinitInternal before InitInternal when already inited; without this
        // Clear, re-initializing would register each backend again and send every event twice.
        biWrappers.Clear();

        base.DeinitInternal();
    }

    /// <summary>
    /// The order of the Adds is the order in which backends receive each event: Flurry first, then
    /// Fabric.
    /// </summary>
    private void StartSession()
    {
        _flurryBAImplementation.StartSession("YOUR_FLURRY_API_KEY");
        biWrappers.Add(_flurryBAImplementation);
        biWrappers.Add(_fabricBAImplementation);
    }

    /// <summary>
    /// The struct constraint admits enums, and ToString gives the member name, e.g.
    /// APPLICATION.PLAY_START is sent as "PLAY_START".
    /// </summary>
    public void LogEvent<T>(T eventToLog) where T : struct
    {
        biWrappers
            .ForEach(delegate(BIWrapper biWrapper)
            {
                biWrapper.LogEvent(eventToLog.ToString());
            });
    }

    public void LogEvent<T>(T eventToLog, string parameterName, string parameterValue) where T : struct
    {
        // A single pair is still wrapped in a dictionary because backends take parameters only in
        // that form.
        Dictionary<string, string> parametersDict = new Dictionary<string, string>()
            {
                { parameterName, parameterValue }
            };

        biWrappers
            .ForEach(delegate(BIWrapper biWrapper)
            {
                biWrapper.LogEvent(eventToLog.ToString(), parametersDict);
            });
    }

    public void LogEvent<T>(T eventToLog, string parameterName, string parameterValue, string parameterName2, string parameterValue2) where T : struct
    {
        // Collection initializers call Add, so two equal parameter names or a null name throw
        // ArgumentException before anything is logged; every backend gets the same dictionary
        // instance.
        Dictionary<string, string> parametersDict = new Dictionary<string, string>()
            {
                { parameterName, parameterValue },
                { parameterName2, parameterValue2 }
            };

        biWrappers
            .ForEach(delegate(BIWrapper biWrapper)
            {
                biWrapper.LogEvent(eventToLog.ToString(), parametersDict);
            });
    }

    public void LogEvent<T>(T eventToLog, string parameterName, string parameterValue, string parameterName2, string parameterValue2, string parameterName3, string parameterValue3) where T : struct
    {
        Dictionary<string, string> parametersDict = new Dictionary<string, string>()
            {
                { parameterName, parameterValue },
                { parameterName2, parameterValue2 },
                { parameterName3, parameterValue3 }
            };

        biWrappers
            .ForEach(delegate(BIWrapper biWrapper)
            {
                biWrapper.LogEvent(eventToLog.ToString(), parametersDict);
            });
    }

    public void StartEvent<T>(T eventToStart) where T : struct
    {
        Debug.Log("-> Start timed event: " + eventToStart.ToString());
        // The true argument is passed as isTimed; pair this with EndEvent using the same name,
        // since EndTimedEvent matches by name string.
        _flurryBAImplementation.LogEvent(eventToStart.ToString(), true);
    }

    public void StartEvent<T>(T eventToStart, string parameterName, string parameterValue, string parameterName2, string parameterValue2, string parameterName3, string parameterValue3) where T : struct
    {
        Debug.Log("-> Start timed event: " + eventToStart.ToString());
        Dictionary<string, string> parametersDict = new Dictionary<string, string>()
            {
                { parameterName, parameterValue },
                { parameterName2, parameterValue2 },
                { parameterName3, parameterValue3 }
            };

        _flurryBAImplementation.LogEventWithParameters(eventToStart.ToString(), parametersDict, true);
    }

    /// <summary>
    /// String overload for event names that don't come from an enum; EndEvent(string) closes these.
    /// </summary>
    public void StartEvent(string eventToStart, string parameterName, string parameterValue, string parameterName2, string parameterValue2, string parameterName3, string parameterValue3)
    {
        Debug.Log("-> Start timed event: " + eventToStart);
        Dictionary<string, string> parametersDict = new Dictionary<string, string>()
            {
                { parameterName, parameterValue },
                { parameterName2, parameterValue2 },
                { parameterName3, parameterValue3 }
            };

        _flurryBAImplementation.LogEventWithParameters(eventToStart, parametersDict, true);
    }

    public void StartEvent<T>(T eventToStart, string parameterName, string parameterValue, string parameterName2, string parameterValue2) where T : struct
    {
        Debug.Log("-> Start timed event: " + eventToStart.ToString());
        Dictionary<string, string> parametersDict = new Dictionary<string, string>()
            {
                { parameterName, parameterValue },
                { parameterName2, parameterValue2 }
            };

        _flurryBAImplementation.LogEventWithParameters(eventToStart.ToString(), parametersDict, true);
    }

    public void EndEvent<T>(T eventToEnd) where T : struct
    {
        Debug.Log("-> Stop timed event: " + eventToEnd.ToString());
        // Ends by ToString name, so pass the same enum value that was given to StartEvent.
        _flurryBAImplementation.EndTimedEvent(eventToEnd.ToString());
    }

    public void EndEvent(string eventToEnd)
    {
        Debug.Log("-> Stop timed event: " + eventToEnd);
        _flurryBAImplementation.EndTimedEvent(eventToEnd);
    }
}
