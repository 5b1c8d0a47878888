// Stand-in for the Facebook service: no session can be opened on this machine.
using System;
using UnityEngine;

public static class FacebookService
{
    public static void Init(Action ready) { ready(); }

    public static bool IsSessionOpen { get { return false; } }

    public static void LogIn(Action<string> failed)
    {
        Debug.Log("Facebook: log-in failed, no session");
        failed("no session");
    }

    public static void LogOut() { Debug.Log("Facebook: logged out"); }
}
