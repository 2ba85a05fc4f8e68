using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 皮肤商店类
/// </summary>
public class SkinStore : MonoBehaviour
{
    /// <summary>
    /// 所有prefab
    /// </summary>
    public Dictionary<string, GameObject> AllPrefabs = new Dictionary<string, GameObject>();
}
