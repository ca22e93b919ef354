using UnityEngine;

/// <summary>
/// A component of which one instance lives on its own object that survives scene loads. It is
/// created on first use.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                var host = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(host);
                _instance = host.AddComponent<T>();
            }
            return _instance;
        }
    }
}
