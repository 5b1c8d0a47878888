using UnityEngine;

/// <summary>
/// The game's save data, kept in PlayerPrefs. There is no cloud save: the local data is the authority
/// and there is nothing remote to delete.
/// </summary>
public class PlayerPrefsUtilities
{
    private static bool isInitialized = false;
    private static int serializedSaveVersion = 0;

    public static bool IsInitialized
    {
        get { return isInitialized; }
    }

    /// <summary>
    /// Save data version read at start-up, before the current one is written.
    /// </summary>
    public static int SerializedSaveVersion
    {
        get { return serializedSaveVersion; }
        set { serializedSaveVersion = value; }
    }

    /// <summary>
    /// Decides which save data counts; with only local data, it does at once.
    /// </summary>
    public static void CheckSaveDataAuthority()
    {
        isInitialized = true;
    }

    public static void DeleteRemoteData()
    {
        DebugLog.Log("PlayerPrefsUtilities.DeleteRemoteData: no remote save data");
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key, 0);
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static float GetFloat(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
}
