/*
 * Invokes a delegate with zero to four arguments only when it is not null, so callers can raise an
 * optional event without writing their own null check.
 */
using System;

public class EventUtilities
{
    public EventUtilities() { }

    public static void NotifyAction(Action action)
    {
        if (action != null)
        {
            // The check and the call both use the parameter, so unsubscribing from the caller's
            // field after it was passed cannot turn this call into a null invocation.
            action();
        }
    }

    public static void NotifyAction<ArgType00>(Action<ArgType00> action, ArgType00 arg00)
    {
        if (action != null)
        {
            action(arg00);
        }
    }

    public static void NotifyAction<ArgType00, ArgType01>(Action<ArgType00, ArgType01> action, ArgType00 arg00, ArgType01 arg01)
    {
        if (action != null)
        {
            action(arg00, arg01);
        }
    }

    public static void NotifyAction<ArgType00, ArgType01, ArgType02>(Action<ArgType00, ArgType01, ArgType02> action, ArgType00 arg00, ArgType01 arg01, ArgType02 arg02)
    {
        if (action != null)
        {
            action(arg00, arg01, arg02);
        }
    }

    public static void NotifyAction<ArgType00, ArgType01, ArgType02, ArgType03>(Action<ArgType00, ArgType01, ArgType02, ArgType03> action, ArgType00 arg00, ArgType01 arg01, ArgType02 arg02, ArgType03 arg03)
    {
        if (action != null)
        {
            action(arg00, arg01, arg02, arg03);
        }
    }
}
