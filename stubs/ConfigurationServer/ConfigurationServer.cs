// Stand-in for the game's remote configuration server behind RemoteConfiguration: the operator's values from the JSON file named by REMOTE_CONFIGURATION (none: an empty answer) and its current time (the machine's UTC clock).
using System;
using System.IO;

public static class ConfigurationServer
{
    public static string Fetch(out DateTime serverTime)
    {
        serverTime = DateTime.UtcNow;
        string path = Environment.GetEnvironmentVariable("REMOTE_CONFIGURATION");
        return string.IsNullOrEmpty(path) ? "{}" : File.ReadAllText(path);
    }
}
