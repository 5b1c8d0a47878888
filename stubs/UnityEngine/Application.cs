// Stand-in for the Unity engine's Application and Debug (UnityEngine): device facts, quitting and the log.
using System;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public static class Application
    {
        public static bool QuitRequested;

        // The machine's UI culture (LANG), by its English name; none matching (C, POSIX) gives Unknown, as Unity does.
        public static SystemLanguage systemLanguage { get; set; } =
            Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage language) ? language : SystemLanguage.Unknown;
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "UnityPersistentData");

        // The machine's network interfaces: none up (as under unshare -rn) is NotReachable.
        public static NetworkReachability internetReachability { get; set; } =
            NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        public static void Quit()
        {
            QuitRequested = true;
            Debug.Log("Application.Quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }
}
