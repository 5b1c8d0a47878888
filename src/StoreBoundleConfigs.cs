/*
 * A serializable record that pairs one MissionPackSet value, boundle, with a list of
 * MissionPackSet values, boundlePacks.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StoreBoundleConfigs
{
	public MissionPackSet boundle;
	public List<MissionPackSet> boundlePacks;

}
