using UnityEngine;

/// <summary>
/// Values kept across scenes: whether the level being played is the daily one.
/// </summary>
public class GlobalGameValue : MonoBehaviour
{
    public static GlobalGameValue instance;

    public bool isDailyLevel;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
