// Plain stand-in for the Facebook Unity SDK (Facebook.Unity): no network; keeps and prints the logged app events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static readonly List<(string Name, Dictionary<string, object> Parameters)> LoggedEvents = new List<(string Name, Dictionary<string, object> Parameters)>();

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            // This stub initializes at once and calls the callback synchronously. The Facebook SDK
            // finishes Init asynchronously and only then sets IsInitialized.
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            LoggedEvents.Add((logEvent, parameters));
            string text = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            Console.WriteLine("FB event: " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + (text.Length > 0 ? " {" + text + "}" : ""));
        }
    }
}
