/*
 * Serializable record, editable in the inspector, that links an in-game message to a string key,
 * an audio sample and an integer priority.
 */
using UnityEngine;

[System.Serializable]
public class InGameMessageConfigs
{
    public InGameMessageSet Message;
    public string Key;
    public AudioSampleSet AudioSample;
    public int Priority;
}
