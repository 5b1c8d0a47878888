/*
 * Saves and loads the players' statistics as one JSON array in PlayerPrefs. EncodePlayerStatistics
 * builds one object per player, writing both license lists as arrays of names and
 * LicenseValidationMap as a nested object from license name to unlock category; the Players getter
 * parses that text back into fresh objects on every read. Writer and reader must use the same
 * field names, since each value is looked up by name.
 */
using System;
using System.Collections.Generic;
using Utility;

/// <summary>
/// Stores the players' statistics in PlayerPrefs as one JSON array under PlayerStatisticsKey.
/// Enums are stored by name.
/// </summary>
public class PlayerStatisticsJSONHandler
{
    private const string PlayerStatisticsKey = "PlayerStatistics";

    private static PlayerStatisticsJSONHandler mainHandler = null;

    public static PlayerStatisticsJSONHandler MainHandler
    {
        // Created on first use and shared afterwards; it holds no statistics of its own.
        get { return mainHandler ?? (mainHandler = new PlayerStatisticsJSONHandler()); }
    }

    /// <summary>
    /// Decoded from the stored text on every read, so a new start sees only what was stored; null
    /// while nothing is stored.
    /// </summary>
    public List<PlayerStatistics> Players
    {
        get
        {
            // The null default tells "never saved" apart from a saved empty list, which is stored
            // as text and so does not give null.
            string storedJson = PlayerPrefsUtilities.GetString(PlayerStatisticsKey, null);
            if (storedJson == null)
                return null;

            return DecodePlayerStatistics(storedJson);
        }
    }

    public void EncodePlayerStatistics(List<PlayerStatistics> statistics)
    {
        // One JSON object per player, in list order; a null list throws before anything is
        // written.
        JSONObject[] playersJsonObjects = new JSONObject[statistics.Count];
        for (int i = 0; i < playersJsonObjects.Length; i++)
        {
            playersJsonObjects[i] = GetPlayerJson(statistics[i]);
        }

        PlayerPrefsUtilities.SetString(PlayerStatisticsKey, new JSONObject(playersJsonObjects).Print());
    }

    /// <summary>
    /// Nothing is cached here: the next read decodes the stored text anyway.
    /// </summary>
    public void ResetData()
    {
    }

    private JSONObject GetPlayerJson(PlayerStatistics statistics)
    {
        JSONObject playerJson = new JSONObject();
        playerJson.AddField("Class", statistics.Class.ToString());
        playerJson.AddField("TotalScorePoints", statistics.TotalScorePoints);
        // TotalFlightTime is written as a float and read back with .f, unlike the counters, which
        // are read as ints.
        playerJson.AddField("TotalFlightTime", statistics.TotalFlightTime);
        playerJson.AddField("TotalMissions", statistics.TotalMissions);
        playerJson.AddField("MissionsPassed", statistics.MissionsPassed);
        playerJson.AddField("MissionsFailed", statistics.MissionsFailed);
        playerJson.AddField("Mission3StarsCount", statistics.Mission3StarsCount);
        playerJson.AddField("Mission2StarsCount", statistics.Mission2StarsCount);
        playerJson.AddField("Mission1StarCount", statistics.Mission1StarCount);
        playerJson.AddField("LastUnlockedLicense", statistics.LastUnlockedLicense.ToString());
        // Both license lists go through GetLicensesJson, so their order and any repeated entries
        // are kept as they are.
        playerJson.AddField("UnlockedLicenses", GetLicensesJson(statistics.UnlockedLicenses));
        playerJson.AddField("ActiveLicenses", GetLicensesJson(statistics.ActiveLicenses));
        playerJson.AddField("TotalPassengers", statistics.TotalPassengers);
        playerJson.AddField("SavedPassengers", statistics.SavedPassengers);
        playerJson.AddField("ExperiencePoints", statistics.ExperiencePoints);
        playerJson.AddField("TutorialCompleted", statistics.TutorialCompleted);
        playerJson.AddField("WaterLandings", statistics.WaterLandings);
        playerJson.AddField("PerfectLandings", statistics.PerfectLandings);

        // The map is written even when empty, as an empty object, so the decoder always finds the
        // LicenseValidationMap field.
        JSONObject validationJson = new JSONObject(JSONObject.Type.OBJECT);
        foreach (KeyValuePair<LicenseSet, UnlockCategory> pair in statistics.LicenseValidationMap)
        {
            // Keys and values are both enum names, a LicenseSet name mapped to an UnlockCategory
            // name.
            validationJson.AddField(pair.Key.ToString(), pair.Value.ToString());
        }
        playerJson.AddField("LicenseValidationMap", validationJson);

        return playerJson;
    }

    private JSONObject GetLicensesJson(List<LicenseSet> licenses)
    {
        // Typed as an array from the start, so an empty license list is still written as an array.
        JSONObject licensesJson = new JSONObject(JSONObject.Type.ARRAY);
        foreach (LicenseSet license in licenses)
        {
            licensesJson.Add(license.ToString());
        }
        return licensesJson;
    }

    private List<PlayerStatistics> DecodePlayerStatistics(string json)
    {
        List<PlayerStatistics> statistics = new List<PlayerStatistics>();
        foreach (JSONObject playerJson in new JSONObject(json).list)
        {
            PlayerStatistics player = new PlayerStatistics();
            // Enum.Parse throws on a name the enum no longer has, so renaming a DriverClassSet,
            // LicenseSet or UnlockCategory value makes older stored text fail to decode.
            player.Class = (DriverClassSet)Enum.Parse(typeof(DriverClassSet), playerJson.GetField("Class").str);
            player.TotalScorePoints = FunctionUtilities.JSONParseInt(playerJson.GetField("TotalScorePoints"));
            player.TotalFlightTime = playerJson.GetField("TotalFlightTime").f;
            player.TotalMissions = FunctionUtilities.JSONParseInt(playerJson.GetField("TotalMissions"));
            player.MissionsPassed = FunctionUtilities.JSONParseInt(playerJson.GetField("MissionsPassed"));
            player.MissionsFailed = FunctionUtilities.JSONParseInt(playerJson.GetField("MissionsFailed"));
            player.Mission3StarsCount = FunctionUtilities.JSONParseInt(playerJson.GetField("Mission3StarsCount"));
            player.Mission2StarsCount = FunctionUtilities.JSONParseInt(playerJson.GetField("Mission2StarsCount"));
            player.Mission1StarCount = FunctionUtilities.JSONParseInt(playerJson.GetField("Mission1StarCount"));
            player.LastUnlockedLicense = (LicenseSet)Enum.Parse(typeof(LicenseSet), playerJson.GetField("LastUnlockedLicense").str);
            // The two lists are decoded separately, so they come back as different list objects
            // even when their contents are equal.
            player.UnlockedLicenses = GetLicenses(playerJson.GetField("UnlockedLicenses"));
            player.ActiveLicenses = GetLicenses(playerJson.GetField("ActiveLicenses"));
            player.TotalPassengers = FunctionUtilities.JSONParseInt(playerJson.GetField("TotalPassengers"));
            player.SavedPassengers = FunctionUtilities.JSONParseInt(playerJson.GetField("SavedPassengers"));
            player.ExperiencePoints = FunctionUtilities.JSONParseInt(playerJson.GetField("ExperiencePoints"));
            player.TutorialCompleted = playerJson.GetField("TutorialCompleted").b;
            player.WaterLandings = FunctionUtilities.JSONParseInt(playerJson.GetField("WaterLandings"));
            player.PerfectLandings = FunctionUtilities.JSONParseInt(playerJson.GetField("PerfectLandings"));

            // Filled through the indexer, so a license name that appears twice in the stored text
            // keeps its last value instead of throwing.
            player.LicenseValidationMap = new Dictionary<LicenseSet, UnlockCategory>();
            foreach (KeyValuePair<string, JSONObject> pair in playerJson.GetField("LicenseValidationMap").dict)
            {
                player.LicenseValidationMap[(LicenseSet)Enum.Parse(typeof(LicenseSet), pair.Key)] =
                    (UnlockCategory)Enum.Parse(typeof(UnlockCategory), pair.Value.str);
            }

            statistics.Add(player);
        }
        return statistics;
    }

    /// <summary>
    /// Turns an array of license names back into licenses in their stored order; a name the enum
    /// lacks throws.
    /// </summary>
    private List<LicenseSet> GetLicenses(JSONObject licensesJson)
    {
        List<LicenseSet> licenses = new List<LicenseSet>();
        foreach (JSONObject licenseJson in licensesJson.list)
        {
            licenses.Add((LicenseSet)Enum.Parse(typeof(LicenseSet), licenseJson.str));
        }
        return licenses;
    }
}
