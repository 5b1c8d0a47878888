// Stand-in for NGUI's EventDelegate: a callback that tweens call when they finish, or a method of a target that a control's On Click or On Value Change calls, as the inspector wires it.
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback callback;
    public readonly MonoBehaviour target;
    public readonly string methodName;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        callback = call;
        target = call.Target as MonoBehaviour;
        methodName = call.Method.Name;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public void Execute()
    {
        if (callback != null) callback();
        else target.GetType().GetMethod(methodName, System.Type.EmptyTypes).Invoke(target, System.Reflection.BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    // Two delegates made from the same method are equal, so RemoveOnFinished(new EventDelegate(m)) finds the one added.
    public override bool Equals(object obj)
    {
        EventDelegate other = obj as EventDelegate;
        return other != null && System.Delegate.Equals(callback, other.callback) && target == other.target && methodName == other.methodName;
    }

    public override int GetHashCode()
    {
        return callback == null ? 0 : callback.GetHashCode();
    }
}
