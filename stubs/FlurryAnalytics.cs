// Stand-in for the Prime31 Flurry Analytics plug-in (Prime31.FlurryAnalytics): prints each call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    public static class FlurryAnalytics
    {
        static readonly Dictionary<string, float> openTimedEvents = new Dictionary<string, float>();

        /// <summary>
        /// apiKey and reportErrors are ignored; the plug-in starts a Flurry session with them.
        /// </summary>
        public static void startSession(string apiKey, bool reportErrors)
        {
            Console.WriteLine("Flurry: session started");
        }

        public static void logEvent(string eventName, bool isTimed)
        {
            logEvent(eventName, null, isTimed);
        }

        /// <summary>
        /// A timed event stays open until endTimedEvent gets its name.
        /// </summary>
        public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
        {
            if (isTimed) openTimedEvents[eventName] = Time.time;

            var text = parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            Console.WriteLine("Flurry: " + (isTimed ? "timed event " : "event ") + eventName + text);
        }

        public static void endTimedEvent(string eventName)
        {
            if (openTimedEvents.Remove(eventName, out var start))
            {
                Console.WriteLine(string.Format("Flurry: timed event {0} ended after {1:0.00} s", eventName, Time.time - start));
            }
            else
            {
                Console.WriteLine("Flurry: timed event " + eventName + " was not open");
            }
        }
    }
}
