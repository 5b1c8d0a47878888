/*
 * Tracks one mission pack's play totals, unlock countdown data and unlock state. The effective
 * unlock state combines the pack's own category with its bundle category by taking whichever ranks
 * higher, and the bought and playable checks derive from it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MissionPackStatistics
{
	public MissionPackSet MissionPack { get; set; }
	public int TotalScorePoints { get; set; }
	public int TotalGames
	{
		get
		{
			return MissionsCompleted + MissionsFailed;
		}
	}
	public int MissionsCompleted { get; set; }
	public int MissionsFailed { get; set; }
	public int TotalStars { get; set; }

	private int landingsUnlocked;
	public int LandingsUnlocked 
	{
		get
		{
			return landingsUnlocked;
		}
		set
		{
			// Setting a lower value keeps the recorded maximum: setting 5 and then 3 leaves
			// LandingsUnlocked at 3 and MaxLandingsUnlocked at 5.
			landingsUnlocked = value;
			MaxLandingsUnlocked = Mathf.Max(landingsUnlocked, MaxLandingsUnlocked);
		}
	}

	public int MaxLandingsUnlocked { get; set; }

	public bool CountdownStartTimeValid { get; set; }
	public DateTime CountdownStartTime { get; set; }
	public int CountdownDuration { get; set; }

	public bool IsBought
	{
		get
		{
			return UnlockCategory.Equals(global::UnlockCategory.Unlocked) || UnlockCategory.Equals(global::UnlockCategory.TemporaryUnlocked);
		}
	}

	public bool IsPlayable
	{
		get
		{
			return IsBought || UnlockCategory.Equals(global::UnlockCategory.DemoUnlocked);
		}
	}

	public bool IsBoughtSelf
	{
		// Uses only the pack's own category and ignores the bundle, unlike IsBought.
		get
		{
			return UnlockCategorySelf.Equals(global::UnlockCategory.Unlocked) || UnlockCategorySelf.Equals(global::UnlockCategory.TemporaryUnlocked);
		}
	}

	public UnlockCategory UnlockCategorySelf { get; set; }
	public UnlockCategory UnlockCategoryBundle { get; set; }
	private UnlockCategory UnlockCategory
	{
		get 
		{
			// Picks the higher-weight category, with ties going to self. Self TemporaryLocked (1)
			// with bundle Unlocked (4) yields Unlocked, so IsBought is true while IsBoughtSelf is
			// false.
			int weightSelf = UnlockCategoryWeight[UnlockCategorySelf];
			int weightBundle = UnlockCategoryWeight[UnlockCategoryBundle];
			return weightSelf >= weightBundle ? UnlockCategorySelf : UnlockCategoryBundle; 
		}
	}

	private Dictionary<UnlockCategory, int> unlockCategoryWeight;
	private Dictionary<UnlockCategory, int> UnlockCategoryWeight 
	{
		get
		{
			// Built on first access and then reused by this instance.
			return unlockCategoryWeight ?? (unlockCategoryWeight = LoadCategoryWeight());
		}
	}

	private Dictionary<UnlockCategory, int> LoadCategoryWeight()
	{
		Dictionary<UnlockCategory, int> categoryWeight = new Dictionary<UnlockCategory, int>();
		categoryWeight.Add (global::UnlockCategory.None, 0);
		categoryWeight.Add (global::UnlockCategory.TemporaryLocked, 1);
		categoryWeight.Add (global::UnlockCategory.TemporaryUnlocked, 2);
		categoryWeight.Add (global::UnlockCategory.DemoUnlocked, 3);
		categoryWeight.Add (global::UnlockCategory.Unlocked, 4);
		return categoryWeight;
	}
}
