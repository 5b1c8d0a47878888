/*
 * Serializable rank data: RankSpriteConfigs maps a class to the sprites that show it, and
 * RankConfigs maps it to its name key and star values.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class RankSpriteConfigs
{
    public DriverClassSet rankSet = DriverClassSet.None;
    public List<UISprite> rankUI = new List<UISprite>();
}

[Serializable]
public class RankConfigs
{
    public DriverClassSet rankSet = DriverClassSet.None;
    public string rankNameKey = string.Empty;
    public string nextRankStars = string.Empty;
    public int rankStars = 0;
}
