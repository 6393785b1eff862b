// Stand-in for Fabric Answers (Fabric.Answers.Answers): prints each custom event.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fabric.Answers
{
    public class Answers
    {
        /// <summary>
        /// Only prints; Fabric uploads events.
        /// </summary>
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes)
        {
            var text = customAttributes == null ? "" : " " + string.Join(", ", customAttributes.Select(p => p.Key + "=" + p.Value));
            Console.WriteLine("Answers: event " + eventName + text);
        }
    }
}
