/*
 * Tags a GameObject with a mission pack set so click handlers can read which pack it represents.
 */
using UnityEngine;

public class MissionPackID : MonoBehaviour 
{
	#region Exposed Variables

	[SerializeField] private MissionPackSet missionPackSet;

	#endregion

	#region Properties

	public MissionPackSet MissionPackSet
	{
		get
		{
			return this.missionPackSet;
		}
		set
		{
			this.missionPackSet = value;
		}
	}

	#endregion
}
