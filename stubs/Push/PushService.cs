// Stand-in for the push notification service: it only logs; no device token is issued.
using System;
using UnityEngine;

public static class PushService
{
    public static void Start(Action started) { Debug.Log("Push: started"); started(); }

    public static void RegisterForPushNotifications() { Debug.Log("Push: registration asked (no token on this machine)"); }

    public static void SendTag(string key, string value) { Debug.Log("Push tag " + key + " = " + value); }
}
