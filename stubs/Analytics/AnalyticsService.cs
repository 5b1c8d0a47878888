// Stand-in for the analytics service: events are only logged.
using System;
using UnityEngine;

public static class AnalyticsService
{
    public static void Start(Action started) { Debug.Log("Analytics: started"); started(); }

    public static void LogEvent(string eventName, float value) { Debug.Log("Analytics event " + eventName + " = " + value); }

    public static void LogBusinessEvent(string item, string currency, float amount) { Debug.Log("Analytics business " + item + " " + amount + " " + currency); }

    public static void SetDimension(string dimension, string value) { Debug.Log("Analytics dimension " + dimension + " = " + value); }
}
