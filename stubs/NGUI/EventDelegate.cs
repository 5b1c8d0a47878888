// Stand-in for NGUI's EventDelegate: a callback that tweens call when they finish.
public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback callback;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public void Execute()
    {
        if (callback != null) callback();
    }

    // Two delegates made from the same method are equal, so RemoveOnFinished(new EventDelegate(m)) finds the one added.
    public override bool Equals(object obj)
    {
        EventDelegate other = obj as EventDelegate;
        return other != null && System.Delegate.Equals(callback, other.callback);
    }

    public override int GetHashCode()
    {
        return callback == null ? 0 : callback.GetHashCode();
    }
}
