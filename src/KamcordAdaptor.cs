/*
 * Wraps the Everyplay recording SDK in one component that persists across scenes, and game code
 * reaches it through SharedAdaptor to record gameplay, open the sharing modal and play videos. SDK
 * callbacks are raised again as this component's own events through EventUtilities. Featured
 * videos are requested for one language, parsed from JSON and passed to
 * RemoteConfiguration.MainController, keyed by scenario title. Five seconds after a response, if
 * there are still no videos, the request is sent again in English. Listeners for the sharing modal
 * are attached in ShowView and detached when the view closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class KamcordAdaptor : MonoBehaviour
{
  const string SharedAdaptorPrefabName = "KamcordAdaptor";
  /// <summary>
  /// Filled lazily by SharedAdaptor; null means the prefab has not been loaded yet.
  /// </summary>
  static KamcordAdaptor sharedAdaptor;

  /// <summary>
  /// Last readiness reported by Everyplay; false until the first ReadyForRecording callback, and
  /// one of the three conditions of RecordingEnabled.
  /// </summary>
  bool recordingReady;
  /// <summary>
  /// Filled from Localization.language on the first load and switched to "English" by
  /// RetryLoadingFeaturedVideosIfNeeded.
  /// </summary>
  string featuredVideosLanguage;

  public static bool SharedAdaptorCreated => sharedAdaptor != null;

  public static KamcordAdaptor SharedAdaptor
  {
    get
    {
      if (!SharedAdaptorCreated)
      {
        // On first access the instance is loaded by prefab name; later reads return the cached
        // one.
        sharedAdaptor = SingletonUtility.LoadSingleton<KamcordAdaptor>(SharedAdaptorPrefabName);
      }

      return sharedAdaptor;
    }
  }

  /// <summary>
  /// True as soon as the remote configuration holds any replay video, such as those added by
  /// LoadFeaturedVideo.
  /// </summary>
  public bool FeaturedVideosEnabled => RemoteConfiguration.MainController.ReplayVideos.Count > 0;

  public event System.Action<KamcordAdaptor, bool> ReadyForRecording;

  public event System.Action<string, string, bool> VideoSharedTo;

  public event System.Action<string, bool> VideoFinishedUploading;

  public event System.Action KamcordViewDidDisappear;

  public void Awake()
  {
    // Keeps the adaptor and its Everyplay subscription alive across scene loads.
    DontDestroyOnLoad(gameObject);

    BeginListeningToKamcordLifecyleEvents();
    // Low-memory mode is requested on every device that QualitySettingsController does not rate as
    // high.
    Everyplay.SetLowMemoryDevice(!QualitySettingsController.IsDeviceHigh);
  }

  private void BeginListeningToKamcordLifecyleEvents()
  {
    Everyplay.ReadyForRecording += EveryplayReadyForRecording;
  }

  private void EveryplayReadyForRecording(bool ready)
  {
    DebugLog.Log("M2 [KamcordAdaptor]: EveryplayReadyForRecording(" + ready + ")");

    recordingReady = ready;
    EventUtilities.NotifyAction(ReadyForRecording, this, recordingReady);
  }

  private void LoadFeaturedVideos()
  {
    // An existing value is kept, so once the retry has switched to English, later loads also ask
    // for English.
    if (string.IsNullOrEmpty(featuredVideosLanguage))
    {
      featuredVideosLanguage = Localization.language;
    }

    string url = GetFeaturedVideosUrl(featuredVideosLanguage);

    DebugLog.Log("M2 [KamcordAdaptor]: LoadFeaturedVideos() - " + url);
    Everyplay.MakeRequest("get", url, null, EveryplayFeaturedVideosLoaded, EveryplayFeaturedVideosFailed);
  }

  private string GetFeaturedVideosUrl(string language)
  {
    // Builds a query for non-featured videos in the given language, the first 20, sorted by
    // descending view count.
    var url = new System.Text.StringBuilder("/games/current/videos?");
    url.Append("client_id=YOUR_EVERYPLAY_CLIENT_ID");
    url.Append("&featured=false");
    url.Append("&language=" + language);
    url.Append("&offset=0&limit=20&order=-views");  // This displays the top 20, ordered by views.

    return url.ToString();

  }

  private void EveryplayFeaturedVideosLoaded(string result)
  {
    DebugLog.Log("M2 [KamcordAdaptor]: EveryplayFeaturedVideosLoaded(" + result + ")");

    LoadFeaturedVideos(result);

    // Any pending check is cancelled and rescheduled, so only one check runs, five seconds after
    // the latest response.
    CancelInvoke("RetryLoadingFeaturedVideosIfNeeded");
    Invoke("RetryLoadingFeaturedVideosIfNeeded", 5f);
  }

  private void LoadFeaturedVideos(string result)
  {
    if (string.IsNullOrEmpty(result))
    {
      return;
    }

    // Only a top-level JSON array gives a list; any other shape becomes null, which the next
    // overload ignores.
    var videos = EveryplayMiniJSON.Json.Deserialize(result) as List<object>;
    LoadFeaturedVideos(videos);
  }

  private void LoadFeaturedVideos(List<object> videos)
  {
    if (videos == null)
    {
      return;
    }

    foreach (Dictionary<string, object> video in videos)
    {
      LoadFeaturedVideo(video);
    }
  }

  private void LoadFeaturedVideo(Dictionary<string, object> video)
  {
    if (video == null)
    {
      return;
    }

    var metadata = default(Dictionary<string, object>);
    var scenarioTitle = default(string);
    // Videos with no metadata or no "scenario" entry are skipped.
    if (!video.TryGetValue("metadata", out metadata) || !metadata.TryGetValue("scenario", out scenarioTitle))
    {
      return;
    }

    RemoteConfiguration.MainController.AddReplayVideo(scenarioTitle, video);
  }

  private void RetryLoadingFeaturedVideosIfNeeded()
  {
    // Example: the language is "French" and no videos exist after 5 s, so the language becomes
    // "English" and the request is sent again. At the next check the language equals English and
    // the method returns, so at most one fallback request goes out.
    if (RemoteConfiguration.MainController.ReplayVideos.Count > 0 || string.IsNullOrEmpty(featuredVideosLanguage) || featuredVideosLanguage.Equals("English"))
    {
      return;
    }

    featuredVideosLanguage = "English";
    LoadFeaturedVideos();
  }

  private void EveryplayFeaturedVideosFailed(string error)
  {
    DebugLog.Log("M2 [KamcordAdaptor]: EveryplayFeaturedVideosFailed(" + error + ")");

    // A failure takes the same timed retry path as a success.
    CancelInvoke("RetryLoadingFeaturedVideosIfNeeded");
    Invoke("RetryLoadingFeaturedVideosIfNeeded", 5f);
  }

  public void OnDestroy()
  {
    EndListeningToKamcordLifecycleEvents();
  }

  private void EndListeningToKamcordLifecycleEvents()
  {
    Everyplay.ReadyForRecording -= EveryplayReadyForRecording;
  }

  /// <summary>
  /// Requires the SDK's ready callback as well as device and recording support.
  /// </summary>
  public bool RecordingEnabled => recordingReady && Everyplay.IsSupported() && Everyplay.IsRecordingSupported();

  public void StartRecording()
  {
    DebugLog.Log("M2 [KamcordAdaptor]: StartRecording");

    if (RecordingEnabled)
    {
      Everyplay.StartRecording();
    }
  }

  public void Pause()
  {
    DebugLog.Log("M2 [KamcordAdaptor]: Pause");

    if (RecordingEnabled && Everyplay.IsRecording())
    {
      Everyplay.PauseRecording();
    }
  }

  public void Resume()
  {
    DebugLog.Log("M2 [KamcordAdaptor]: Resume");

    Everyplay.ResumeRecording();
  }

  public void ShowView()
  {
    DebugLog.Log("M2 [KamcordAdaptor]: ShowView");

    BeginListeningToKamcordEvents();
    Everyplay.ShowSharingModal();
  }

  public void ShowVideo(object video)
  {
    DebugLog.Log("M2 [KamcordAdaptor]: ShowVideo");

    var videoDictionary = video as Dictionary<string, object>;

    if (videoDictionary != null)
    {
      Everyplay.PlayVideoWithDictionary(videoDictionary);
    }
  }

  public void StopRecording(RecorderMetadata metadata)
  {
    DebugLog.Log("M2 [KamcordAdaptor]: StopRecording(" + (metadata == null ? string.Empty : metadata.ScenarioTitle) + ")");

    // Metadata is set before stopping so that it is attached to the recording that is ending.
    SetRecorderMetadata(metadata);

    if (RecordingEnabled && Everyplay.IsRecording())
    {
      Everyplay.StopRecording();
    }
  }

  private void SetRecorderMetadata(RecorderMetadata metadata)
  {
    // Nothing is set unless both the scenario title and the damage name are present; score, stars
    // and featured are then passed as they are.
    if (metadata == null || string.IsNullOrEmpty(metadata.ScenarioTitle) || string.IsNullOrEmpty(metadata.DamageName))
    {
      return;
    }

    Everyplay.SetMetadata("scenario", metadata.ScenarioTitle);
    Everyplay.SetMetadata("damage", metadata.DamageName);
    Everyplay.SetMetadata("score", metadata.Score);
    Everyplay.SetMetadata("stars", metadata.Stars);
    Everyplay.SetMetadata("featured", metadata.Featured);
    // Uses the same Localization.language value that GetFeaturedVideosUrl uses to build its
    // language parameter.
    Everyplay.SetMetadata("language", Localization.language);
  }

  private void BeginListeningToKamcordEvents()
  {
    Everyplay.UploadDidComplete += EveryplayUploadDidComplete;
    Everyplay.WasClosed += EveryplayWasClosed;
  }

  private void EveryplayUploadDidComplete(int videoId)
  {
    // The numeric id is turned into a string and always reported as a success, to match the
    // string-based event.
    EventUtilities.NotifyAction(VideoFinishedUploading, videoId.ToString(), true);
  }

  private void EveryplayWasClosed()
  {
    // The listeners added by ShowView are detached before subscribers are told that the view has
    // closed.
    EndListeningToKamcordEvents();
    EventUtilities.NotifyAction(KamcordViewDidDisappear);
  }

  /// <summary>
  /// These public methods forward callbacks delivered from outside to the same events that the
  /// Everyplay handlers raise.
  /// </summary>
  public void OnVideoSharedTo(string kamcordVideoID, string networkName, bool success)
  {
    EventUtilities.NotifyAction(VideoSharedTo, kamcordVideoID, networkName, success);
  }

  public void OnVideoFinishedUploading(string kamcordVideoID, bool success)
  {
    EventUtilities.NotifyAction(VideoFinishedUploading, kamcordVideoID, success);
  }

  public void OnKamcordViewDisappeared()
  {
    EndListeningToKamcordEvents();
    EventUtilities.NotifyAction(KamcordViewDidDisappear);
  }

  private void EndListeningToKamcordEvents()
  {
    Everyplay.UploadDidComplete -= EveryplayUploadDidComplete;
    Everyplay.WasClosed -=EveryplayWasClosed;
  }
}
