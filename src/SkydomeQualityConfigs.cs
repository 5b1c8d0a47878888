/*
 * Inspector entry that pairs a quality level with its skydome rendering settings.
 */
using System;
using UnityEngine;

[Serializable]
public class SkydomeQualityConfigs {
    public QualitySet qualitySet;
    public SkydomeQualityConfigsSet skydomeConfigsSet;
}
