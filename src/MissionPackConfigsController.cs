/*
 * Maps each mission pack set to its inspector-assigned configuration and lists packs that can
 * still be offered. Lock state comes from the shared pack statistics, and packs in the active
 * bundle list are left out.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionPackConfigsController : MonoBehaviour 
{
	#region Exposed Variables

	// We define a configuration set for each mission pack available, it is also exposed in the inspector so it has to be setted before
	// we lauch the game.
	[SerializeField] private List<MissionPackConfigsSet> missionPackConfigsSets;

	#endregion

	#region Public Methods

	/// <summary>
	/// Linear search that returns the first entry whose set equals the argument, or null when none
	/// does.
	/// </summary>
	public MissionPackConfigsSet GetMissionPackConfigsSetFromSet(MissionPackSet missionPackSet)
	{
		foreach (MissionPackConfigsSet missionPackConfigsSet in missionPackConfigsSets)
		{
			if (missionPackConfigsSet.missionPackSet.Equals(missionPackSet))
			{
				return missionPackConfigsSet;
			}
		}
		return null;
	}

	/// <summary>
	/// Collects, in list order, the sets that are not in the active bundle list and that
	/// isMissionPackLocked reports as locked.
	/// </summary>
	public List<MissionPackSet> GetLockedMissionPacksNotBoundle() 
	{
		List<MissionPackSet> missionPackSetList = new List<MissionPackSet>();
		foreach (MissionPackConfigsSet missionPackConfigsSet in missionPackConfigsSets)
		{
			bool comesFromBundle = GameConstants.MainConstants.ActiveBoundlePacks
				.Contains(missionPackConfigsSet.missionPackSet);
			if (!comesFromBundle)
			{
				if(isMissionPackLocked(missionPackConfigsSet.missionPackSet))
				{
					missionPackSetList.Add(missionPackConfigsSet.missionPackSet);
				}
			}
		}
		return missionPackSetList;
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// A pack counts as unlocked only if some statistics entry for that set is playable, so a set
	/// with no statistics entry is reported as locked.
	/// </summary>
	private bool isMissionPackLocked(MissionPackSet missionPackSet)
	{
		List<MissionPackStatistics> missionPackStatisticsList = MissionPackStatisticsController.MainController.MissionPacks;
		foreach (MissionPackStatistics missionPackStatistics in missionPackStatisticsList)
		{
			if (missionPackStatistics.MissionPack.Equals(missionPackSet) && missionPackStatistics.IsPlayable)
			{
				return false;
			}
		}
		return true;
	}

	#endregion
}

[System.Serializable]
public class MissionPackConfigsSet
{
	public MissionPackSet missionPackSet;
	public MissionPackConfigs missionPackConfigs;
}
