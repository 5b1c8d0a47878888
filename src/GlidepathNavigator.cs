using UnityEngine;

/// <summary>
/// Glidepath navigator.
/// </summary>
[RequireComponent(typeof(CollidableTrigger))]
public class GlidepathNavigator : MonoBehaviour
{
    #region Voided Properties

    /// <summary>
    /// Gets the path point trigger.
    /// </summary>
    /// <value>The path point trigger.</value>
    private CollidableTrigger PathPointTrigger
    {
        // Fetched on each access; RequireComponent ensures the trigger exists.
        get { return GetComponent<CollidableTrigger>(); }
    }

    /// <summary>
    /// Gets or sets the current path point.
    /// </summary>
    /// <value>The current path point.</value>
    public GameObject CurrentPathPoint { get; set; }

    #endregion

    /// <summary>
    /// OnEnable is called when the object becomes enabled and active.
    /// </summary>
    public void OnEnable()
    {
        BeginListeningToTriggerEvents();
    }

    /// <summary>
    /// OnDisable is called when the behaviour becomes disabled.
    /// </summary>
    public void OnDisable()
    {
        EndListeningToTriggerEvents();
    }

    /// <summary>
    /// Resets the path.
    /// </summary>
    public void ResetPath()
    {
        CurrentPathPoint = null;
    }

    #region Listeners

    /// <summary>
    /// Begins the listening to trigger events.
    /// </summary>
    private void BeginListeningToTriggerEvents()
    {
        // Subscribed on enable and removed on disable, so a disabled navigator stops tracking
        // points.
        PathPointTrigger.DidFireWithInstigator += new System.Action<GameTrigger, object>(PointReached);
    }

    /// <summary>
    /// Points the reached.
    /// </summary>
    /// <param name="trigger">Trigger.</param>
    /// <param name="instigator">Instigator.</param>
    public void PointReached(GameTrigger trigger, object instigator)
    {
        // Only collider instigators count; the latest collider hit becomes the current point, even
        // if it is earlier on the path or not a checkpoint.
        Collider instigatorCollider = instigator as Collider;
        if (instigatorCollider == null)
        {
            return;
        }

        CurrentPathPoint = instigatorCollider.gameObject;
    }

    /// <summary>
    /// Ends the listening to trigger events.
    /// </summary>
    private void EndListeningToTriggerEvents()
    {
        PathPointTrigger.DidFireWithInstigator -= new System.Action<GameTrigger, object>(PointReached);
    }

    #endregion
}
