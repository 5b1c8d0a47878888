/*
 * Holds per-pack presentation settings set in the inspector, and finds the pack's leaderboard ID
 * by matching its name key against the shared generic configs.
 */
using UnityEngine;
using System;

[Serializable]
public class MissionPackConfigs
{

	public string leaderboardsID
	{
		get 
		{
			// Returns the ID from the first generic config whose name key equals packNameKey, or
			// null when none matches.
			foreach (MissionPackGenericConfigs missionPackGenericConfigs in GameConstants.MainConstants.MissionPackGenericConfigs)
			{
				if(missionPackGenericConfigs.missionPackNameKey.Equals(packNameKey))
				{
					return missionPackGenericConfigs.googlePlayLeaderboardID;
				}
			}
			return null;
		}
	}

	public string packNameKey;
	public string descriptionKey;
	public string storeDescriptionKey1;
	public string storeDescriptionKey2;
	public string storeDescriptionKey3;
	public string skylineName;
	public Color skylineColor;
	public int skylineWidth;
	public string environmentSpriteName;
	public string scenarioName;
	public string priceDescriptionKey;
	public UIAtlas missionPackAtlas;
	public Texture2D storeReplayImage;
}
