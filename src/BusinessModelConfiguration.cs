using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The business model the remote configuration hands out: landings and their recharge countdown,
/// recharge offers, extra missions, ads and the packs offered in the shop. New instances hold the
/// defaults the game ships: a recharge is sold for all the landings; an extra mission is offered
/// after 6 landings; video, Facebook and airport change recharges and ads are off.
/// </summary>
public class BusinessModelConfiguration
{
	#region Settings

	public int LandingsMax { get; set; }
	public int LandingRechargeSeconds { get; set; }
	public bool MissionUnlockCountdownEnabled { get; set; }
	public string MissionStatusFormat { get; set; }

	public bool IsRechargePurchaseAvailable { get; set; }
	public bool IsRechargePurchaseFull { get; set; }
	public bool IsRechargeVideoAvailable { get; set; }
	public int RechargePurchase { get; set; }
	public int RechargeVideo { get; set; }
	public int RechargeFacebook { get; set; }
	public int RechargeAirportChange { get; set; }

	/// <summary>
	/// Landings to fly before an extra mission is offered; 0 offers none.
	/// </summary>
	public int ExtraMissionLandings { get; set; }
	public bool AdsEnabled { get; set; }
	public string StoreDescExtraSuffix { get; set; }

	public List<MissionPackSet> ActiveMissions { get; set; }
	public List<MissionPackSet> ActiveBoundles { get; set; }

	#endregion

	public BusinessModelConfiguration()
	{
		LandingsMax = 5;
		LandingRechargeSeconds = 600;
		MissionUnlockCountdownEnabled = true;
		ExtraMissionLandings = 6;
		IsRechargePurchaseAvailable = true;
		IsRechargePurchaseFull = true;
		MissionStatusFormat = "{0}/{1}";
		StoreDescExtraSuffix = string.Empty;
		ActiveMissions = new List<MissionPackSet>(GameConstants.MainConstants.ActiveMissionPacks);
		ActiveBoundles = new List<MissionPackSet>(GameConstants.MainConstants.ActiveBoundlePacks);
	}

	#region Mission packs

	/// <summary>
	/// A new player starts with the demo pack only; every other pack has no statistics until it is
	/// bought, so it counts as locked.
	/// </summary>
	public List<MissionPackStatistics> GetDefaultMissionPacks(MissionPackStatisticsController controller)
	{
		List<MissionPackStatistics> missionPacks = new List<MissionPackStatistics>();
		missionPacks.Add(controller.DefaultStatistics);
		return missionPacks;
	}

	public void SetupPackStatistics(MissionPackStatistics statistics)
	{
		statistics.CountdownDuration = LandingRechargeSeconds;
	}

	public bool IsMissionPackUnlocked(MissionPackStatistics statistics)
	{
		return statistics.IsPlayable;
	}

	public bool IsAnyMissionPackPurchasable
	{
		get
		{
			foreach (MissionPackSet missionPack in ActiveMissions)
			{
				MissionPackStatistics statistics = MissionPackStatisticsController.MainController.GetMissionPackStatisticsFromSet(missionPack);
				if (statistics == null || !statistics.IsBought)
				{
					return true;
				}
			}
			return false;
		}
	}

	#endregion

	#region Landings

	public int GetLandingsMax(MissionPackStatistics statistics)
	{
		return LandingsMax;
	}

	public int GetRechargePurchaseLandingsFull(MissionPackStatistics statistics)
	{
		return GetLandingsMax(statistics);
	}

	/// <summary>
	/// Missions can be flown while landings are left, or always when the countdown is off. No
	/// statistics (no pack set) means nothing to fly.
	/// </summary>
	public bool AreMissionsAvailable(MissionPackStatistics statistics)
	{
		return statistics != null && (!MissionUnlockCountdownEnabled || statistics.LandingsUnlocked > 0);
	}

	public bool IsMissionUnlockCountdownVisible(MissionPackStatistics statistics)
	{
		return MissionUnlockCountdownEnabled && statistics.IsPlayable;
	}

	/// <summary>
	/// One landing comes back every countdown duration since the countdown start, up to the
	/// maximum. Gives the landings now, the seconds until the next one and the seconds already run
	/// towards it (0 and 0 once the maximum is reached).
	/// </summary>
	public void GetLandingsAndRemainingTime(DateTime countdownStartTime, int landingsUnlocked, int countdownDuration, int landingsMax,
		out int landings, out int remainingSeconds, out int extraSeconds)
	{
		landings = landingsUnlocked;
		remainingSeconds = 0;
		extraSeconds = 0;
		if (!MissionUnlockCountdownEnabled || landingsUnlocked >= landingsMax)
		{
			return;
		}

		int duration = countdownDuration > 0 ? countdownDuration : LandingRechargeSeconds;
		int elapsed = Mathf.Max(0, (int)(TimeRef.SharedRef.Now - countdownStartTime).TotalSeconds);
		int recharged = elapsed / duration;
		landings = Mathf.Min(landingsUnlocked + recharged, landingsMax);
		if (landings >= landingsMax)
		{
			return;
		}

		extraSeconds = elapsed - recharged * duration;
		remainingSeconds = duration - extraSeconds;
	}

	/// <summary>
	/// Stores recharged landings; the countdown restarts extraSeconds ago so the time already run
	/// towards the next landing is kept.
	/// </summary>
	public void UpdatePackStatistics(MissionPackStatistics statistics, int extraSeconds, int landings)
	{
		statistics.LandingsUnlocked = landings;
		statistics.CountdownStartTime = TimeRef.SharedRef.Now.AddSeconds(-extraSeconds);
	}

	/// <summary>
	/// A landing was flown: recharges first, then uses one landing. Flying from a full count starts
	/// the countdown now.
	/// </summary>
	public void UpdatePackStatistics(MissionPackStatistics statistics)
	{
		if (!MissionUnlockCountdownEnabled)
		{
			return;
		}

		int landingsMax = GetLandingsMax(statistics);
		if (TimeRef.SharedRef.IsAppStartTimeSet)
		{
			int landings, remainingSeconds, extraSeconds;
			GetLandingsAndRemainingTime(statistics.CountdownStartTime, statistics.LandingsUnlocked, statistics.CountdownDuration, landingsMax,
				out landings, out remainingSeconds, out extraSeconds);
			UpdatePackStatistics(statistics, extraSeconds, landings);
		}

		if (statistics.LandingsUnlocked >= landingsMax)
		{
			statistics.CountdownStartTime = TimeRef.SharedRef.Now;
		}
		statistics.LandingsUnlocked = Mathf.Max(statistics.LandingsUnlocked - 1, 0);
	}

	#endregion

	#region Extra mission and ads

	/// <summary>
	/// Offered once enough landings were flown since the last one, once until it is played.
	/// </summary>
	public bool CanPlayExtraMission()
	{
		return ExtraMissionLandings > 0 &&
			!RemoteConfiguration.MainController.AnyExtraMissionPlayed &&
			PlayerPrefsUtilities.GetInt("LandingsElapsedToExtraMission", 0) >= ExtraMissionLandings;
	}

	public MissionConfigs GetExtraMission(MissionPackConfigsSet missionPackConfigsSet, int playerExperience)
	{
		RemoteConfiguration.MainController.AnyExtraMissionPlayed = true;
		MissionConfigs mission = MissionBuildingController.MainController.ConfigureMissionByRating(missionPackConfigsSet, playerExperience, DifficultyLevelSet.Normal);
		mission.IsExtraMission = true;
		return mission;
	}

	public bool ShouldDisplayAds()
	{
		return AdsEnabled;
	}

	#endregion
}
