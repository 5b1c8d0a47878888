/*
 * Saves and loads per-pack mission statistics as one JSON array kept in PlayerPrefs.
 * EncodeMissionPackStatistics turns each pack into an object with one field per statistic and
 * overwrites the stored text, while the MissionPacks getter parses that text into fresh objects on
 * every read. The field names in GetMissionPackJson and DecodeMissionPackStatistics must match,
 * since the decoder looks each value up by name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Utility;

/// <summary>
/// Stores the mission pack statistics in PlayerPrefs as one JSON array under MissionPacksKey. Enums
/// are stored by name and the countdown start time as round-trip text.
/// </summary>
public class MissionPackStatisticsJSONHandler
{
    private const string MissionPacksKey = "MissionPackStatistics";

    private static MissionPackStatisticsJSONHandler mainHandler = null;

    public static MissionPackStatisticsJSONHandler MainHandler
    {
        // Created on first use and shared afterwards; it holds no statistics of its own.
        get { return mainHandler ?? (mainHandler = new MissionPackStatisticsJSONHandler()); }
    }

    /// <summary>
    /// Decoded from the stored text on every read, so a new start sees only what was stored; null
    /// while nothing is stored.
    /// </summary>
    public List<MissionPackStatistics> MissionPacks
    {
        get
        {
            // The null default tells "never saved" apart from a saved empty list, which is stored
            // as text and so does not give null.
            string storedJson = PlayerPrefsUtilities.GetString(MissionPacksKey, null);
            if (storedJson == null)
                return null;

            return DecodeMissionPackStatistics(storedJson);
        }
    }

    public void EncodeMissionPackStatistics(List<MissionPackStatistics> statistics)
    {
        // One JSON object per pack, in list order; an empty list stores an empty array, and a null
        // list throws before anything is written.
        JSONObject[] packsJsonObjects = new JSONObject[statistics.Count];
        for (int i = 0; i < packsJsonObjects.Length; i++)
        {
            packsJsonObjects[i] = GetMissionPackJson(statistics[i]);
        }

        // Print turns the whole array into text, replacing whatever was stored under the key.
        PlayerPrefsUtilities.SetString(MissionPacksKey, new JSONObject(packsJsonObjects).Print());
    }

    /// <summary>
    /// Nothing is cached here: the next read decodes the stored text anyway.
    /// </summary>
    public void ResetData()
    {
    }

    private JSONObject GetMissionPackJson(MissionPackStatistics statistics)
    {
        JSONObject packJson = new JSONObject();
        packJson.AddField("MissionPack", statistics.MissionPack.ToString());
        packJson.AddField("TotalScorePoints", statistics.TotalScorePoints);
        packJson.AddField("MissionsCompleted", statistics.MissionsCompleted);
        packJson.AddField("MissionsFailed", statistics.MissionsFailed);
        packJson.AddField("TotalStars", statistics.TotalStars);
        packJson.AddField("LandingsUnlocked", statistics.LandingsUnlocked);
        packJson.AddField("MaxLandingsUnlocked", statistics.MaxLandingsUnlocked);
        packJson.AddField("CountdownStartTimeValid", statistics.CountdownStartTimeValid);
        // The "o" format keeps the ticks and the DateTimeKind, so the RoundtripKind parse in the
        // decoder gives the same value back.
        packJson.AddField("CountdownStartTime", statistics.CountdownStartTime.ToString("o", CultureInfo.InvariantCulture));
        packJson.AddField("CountdownDuration", statistics.CountdownDuration);
        packJson.AddField("UnlockCategorySelf", statistics.UnlockCategorySelf.ToString());
        packJson.AddField("UnlockCategoryBundle", statistics.UnlockCategoryBundle.ToString());
        return packJson;
    }

    private List<MissionPackStatistics> DecodeMissionPackStatistics(string json)
    {
        List<MissionPackStatistics> statistics = new List<MissionPackStatistics>();
        foreach (JSONObject packJson in new JSONObject(json).list)
        {
            MissionPackStatistics pack = new MissionPackStatistics();
            // Enum.Parse throws on a name the enum no longer has, so renaming a MissionPackSet
            // value makes older stored text fail to decode.
            pack.MissionPack = (MissionPackSet)Enum.Parse(typeof(MissionPackSet), packJson.GetField("MissionPack").str);
            pack.TotalScorePoints = FunctionUtilities.JSONParseInt(packJson.GetField("TotalScorePoints"));
            pack.MissionsCompleted = FunctionUtilities.JSONParseInt(packJson.GetField("MissionsCompleted"));
            pack.MissionsFailed = FunctionUtilities.JSONParseInt(packJson.GetField("MissionsFailed"));
            pack.TotalStars = FunctionUtilities.JSONParseInt(packJson.GetField("TotalStars"));
            // LandingsUnlocked raises MaxLandingsUnlocked, so the stored maximum is set after it.
            pack.LandingsUnlocked = FunctionUtilities.JSONParseInt(packJson.GetField("LandingsUnlocked"));
            pack.MaxLandingsUnlocked = FunctionUtilities.JSONParseInt(packJson.GetField("MaxLandingsUnlocked"));
            pack.CountdownStartTimeValid = packJson.GetField("CountdownStartTimeValid").b;
            // Parsed with the invariant culture and RoundtripKind, matching how the encoder wrote
            // it.
            pack.CountdownStartTime = DateTime.Parse(packJson.GetField("CountdownStartTime").str, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            pack.CountdownDuration = FunctionUtilities.JSONParseInt(packJson.GetField("CountdownDuration"));
            // Both unlock categories are stored by name and parsed back the same way, so they
            // share the rename rule of the pack name.
            pack.UnlockCategorySelf = (UnlockCategory)Enum.Parse(typeof(UnlockCategory), packJson.GetField("UnlockCategorySelf").str);
            pack.UnlockCategoryBundle = (UnlockCategory)Enum.Parse(typeof(UnlockCategory), packJson.GetField("UnlockCategoryBundle").str);
            statistics.Add(pack);
        }
        return statistics;
    }
}
