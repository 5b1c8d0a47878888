/*
 * Keeps mission status in one shared component: the result record, retry count, failure cause and
 * flight time, each read and written through plain properties. The instance is reached through
 * MainController, and ResetStatus returns every field to its starting value.
 */
#region Namespaces

using UnityEngine;

#endregion


public class GameplayStatusController : MonoBehaviour {

    #region Global Variables

    private static GameplayStatusController mainController = null;

    #endregion

    #region Private Class Fields

    private GameplaySharedConfigs sharingData = null;

    private int retryCount = 0;
    private MissionFailedCauseSet failedCause = MissionFailedCauseSet.None;

    private float flightTime = 0;

    #endregion

    #region Public Properties

    /// <summary>
    /// Fetched on first access through SingletonUtilities.GetInstance with a prefab folder and
    /// name, then cached; a destroyed instance compares equal to null and is fetched again.
    /// </summary>
    public static GameplayStatusController MainController {
        get {
			if (mainController == null) {
                    mainController = 
						SingletonUtilities.GetInstance<GameplayStatusController> 
						("Prefabs/", "GameplayStatusController");
                }

            return mainController;
        }
    }

    public GameplaySharedConfigs SharingData {
        get {
            return sharingData;
        }

        set {
            sharingData = value;
        }
    }

    public int RetryCount
    {
        get
        {
            return retryCount;
        }
        set
        {
            retryCount = value;
        }
    }

    public MissionFailedCauseSet FailedCause {
        get {
            return failedCause;
        }

        set {
            failedCause = value;
        }
    }

    public float FlightTime {
        get {
            return flightTime;
        }

        set {
            flightTime = value;
        }
    }
    #endregion

    #region GameplayStatusController Public Methods

    public void ResetStatus() {
        // The record is dropped rather than emptied, so SharingData reads null until a new record
        // is assigned.
        sharingData = null;
        retryCount = 0;
        failedCause = MissionFailedCauseSet.None;
        flightTime = 0;
    }

    #endregion


}
