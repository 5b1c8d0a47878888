using UnityEngine;

/// <summary>
/// Base for main menu parts that MainMenuController starts, late-starts and ends.
/// </summary>
public class LifecycleHandler : MonoBehaviour
{
    public virtual void OnComponentStarted()
    {
    }

    public virtual void OnComponentLateStarted()
    {
    }

    public virtual void OnComponentEnded()
    {
    }
}
