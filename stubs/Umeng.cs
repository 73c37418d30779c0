// Stand-in for the Umeng analytics SDK: no service is reached; the session's events are kept in
// order and printed as they come while logging is on.
using System;
using System.Collections.Generic;

namespace Umeng
{
    public static class Analytics
    {
        public static readonly List<string> Events = new List<string>();
        static bool logging;

        internal static void Record(string e)
        {
            Events.Add(e);
            if (logging) Console.WriteLine("[analytics] " + e);
        }
        internal static void Reset()
        {
            Events.Clear();
            logging = false;
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) => Record($"session start, app key \"{appKey}\", channel \"{channelId}\"");
        public static void SetLogEnabled(bool value) => logging = value;
        public static void onPause() => Record("pause");
        public static void onResume() => Record("resume");
        public static void onKillProcess() => Record("quit");
    }

    public static class GA
    {
        public static void StartLevel(string level) => Analytics.Record($"StartLevel \"{level}\"");
        public static void FinishLevel(string level) => Analytics.Record($"FinishLevel \"{level}\"");
    }
}
