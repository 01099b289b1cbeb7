using UnityEngine;

/// <summary>
/// A behaviour with one instance: the live one, else one found in the scene, else a new object carrying it.
/// </summary>
public class Singleton<T> : GameBaseBehaviour where T : Singleton<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));
            }

            if (_instance == null)
            {
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }

            return _instance;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if (_instance == null)
        {
            _instance = (T)this;
        }

        InitSingleton();
    }

    protected virtual void InitSingleton()
    {
    }
}
