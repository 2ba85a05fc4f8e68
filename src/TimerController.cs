/*
 * Publishes itself through the static Instance when it awakes and defines no other methods.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class TimerController : MonoBehaviour
{
    public static TimerController Instance = null;

    private bool isStartQuitTimer;
    private int fQuitTimer = 0;

    void Awake()
    {
        Instance = this;
    }
}
