using UnityEngine;

/// <summary>
/// 单例：Instance 是场景里的那一个，在 Awake 时记下
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = (T)this;
    }
}
