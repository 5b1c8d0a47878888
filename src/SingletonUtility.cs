using UnityEngine;

/// <summary>
/// Older name of the singleton loader; hands on to SingletonUtilities.
/// </summary>
public class SingletonUtility
{
    public static T LoadSingleton<T>(string name) where T : Component
    {
        return SingletonUtilities.GetInstance<T>("Prefabs/", name);
    }
}
