/*
 * Asset-menu ScriptableObject of tuning values for the fly-in animation: durations, end and
 * collect rotations, and lower and upper bounds for entry scale and flight offset.
 */
using UnityEngine;

[CreateAssetMenu]
public class ArtParam : ScriptableObject
{
    [Header("飞入时间")]
    public float EnterTime;
    [Header("旋转时间")]
    public float RotateTime;

    [Header("终点角度")]
    public Vector3 finalRotation;

    [Header("收集修正角度")]
    public Vector3 collectAdjustRotation;
    public Vector3 collectButterflyDirection1;
    public Vector3 collectButterflyDirection2;

    [Header("入场缩放下限")]
    public float lowestEnterScale;
    [Header("入场缩放上限")]
    public float highestEnterScale;

    [Header("飞行偏移下限")]
    public Vector3 lowestFlyDelta;
    [Header("飞行偏移上限")]
    public Vector3 highestFlyDelta;

}
