using UnityEngine;

/// <summary>
/// Shared way of reaching a singleton component: the live instance if there is one, otherwise a new
/// object of that name holding the component and kept across scene loads. No prefab is loaded, so the
/// folder only names where the prefab would be.
/// </summary>
public class SingletonUtilities
{
    public static T GetInstance<T>(string folder, string name) where T : Component
    {
        T instance = Object.FindObjectOfType<T>();
        if (instance == null)
        {
            GameObject singletonObject = new GameObject(name);
            instance = singletonObject.AddComponent<T>();
            Object.DontDestroyOnLoad(singletonObject);
        }

        return instance;
    }
}
