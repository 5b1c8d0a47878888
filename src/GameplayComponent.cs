/*
 * Base for gameplay parts: it holds the GameplayController reference and exposes its started,
 * paused and end-game flags, each false while Controller is null. Subclasses override the start
 * and end hooks.
 */
using UnityEngine;

public class GameplayComponent : MonoBehaviour
{
    public GameplayController Controller { get; set; }
    
    public bool IsGameplayStarted
    {
        get { return (Controller != null) && Controller.GameStarted; }
    }

    public bool IsGameplayPaused
    {
        get { return (Controller != null) && Controller.Pause; }
    }

    public bool IsEndGamePhase
    {
        get { return (Controller != null) && Controller.IsEndGamePhase; }
    }

    public virtual void OnGameplayStarted()
    {
    }

    public virtual void OnGameplayEnded()
    {
    }
}
