// Stand-in for the Umeng analytics SDK: the calls are kept in a list and printed; nothing is sent.
using System.Collections.Generic;

namespace Umeng
{
    public class Analytics
    {
        /// <summary>Every call made, in order, as "Name(args)".</summary>
        public static readonly List<string> Calls = new List<string>();

        internal static void Record(string call)
        {
            Calls.Add(call);
            System.Console.WriteLine("[Umeng] " + call);
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) => Record($"StartWithAppKeyAndChannelId({appKey}, {channelId})");
        public static void SetLogEnabled(bool value) => Record($"SetLogEnabled({value})");
        public static void Event(string eventId) => Record($"Event({eventId})");
        public static void onPause() => Record("onPause()");
        public static void onResume() => Record("onResume()");
        public static void onKillProcess() => Record("onKillProcess()");
    }

    public class GA : Analytics
    {
        public static void ProfileSignIn(string userId) => Record($"ProfileSignIn({userId})");
        public static void ProfileSignOff() => Record("ProfileSignOff()");
    }
}
