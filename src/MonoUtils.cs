using UnityEngine;

/// <summary>
/// Scene object that holds shared effect prefabs for code that has no inspector field of its own
/// (the shop items' ruby burst).
/// </summary>
public class MonoUtils : MonoBehaviour
{
    public static MonoUtils instance;

    public GameObject rubypar_shop;

    void Awake()
    {
        instance = this;
    }
}
