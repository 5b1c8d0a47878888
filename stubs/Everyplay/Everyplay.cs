// Stand-in for the Everyplay recording SDK: recording is not supported on this machine, requests fail (no internet).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every capability query answers false, and the recording calls do nothing beyond a log.
/// ReadyForRecording and UploadDidComplete are never raised, and SetMetadata only stores into a
/// private dictionary that nothing reads.
/// </summary>
public static class Everyplay
{
    private static readonly Dictionary<string, object> metadata = new Dictionary<string, object>();

    public static event Action<bool> ReadyForRecording;
    public static event Action<int> UploadDidComplete;
    public static event Action WasClosed;

    public static bool IsSupported() { return false; }

    public static bool IsRecordingSupported() { return false; }

    public static bool IsRecording() { return false; }

    public static void SetLowMemoryDevice(bool lowMemory) { }

    public static void StartRecording() { Debug.Log("Everyplay: recording not supported"); }

    public static void PauseRecording() { }

    public static void ResumeRecording() { }

    public static void StopRecording() { }

    public static void SetMetadata(string key, object value) { metadata[key] = value; }

    // Nothing was recorded, so the sharing window closes at once.
    public static void ShowSharingModal()
    {
        Debug.Log("Everyplay: nothing recorded to share");
        if (WasClosed != null) WasClosed();
    }

    public static void PlayVideoWithDictionary(Dictionary<string, object> video) { Debug.Log("Everyplay: videos cannot be played here"); }

    public static void MakeRequest(string method, string url, Dictionary<string, object> data, Action<string> onSuccess, Action<string> onError)
    {
        if (onError != null) onError("not reachable: " + url);
    }

    // The SDK helpers' typed lookup in a JSON object.
    public static bool TryGetValue<T>(this Dictionary<string, object> dictionary, string key, out T value)
    {
        object found;
        if (dictionary.TryGetValue(key, out found) && found is T)
        {
            value = (T)found;
            return true;
        }
        value = default(T);
        return false;
    }
}
