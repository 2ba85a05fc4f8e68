/*
 * The app's bridge to the device's local notifications. This machine has no notification service,
 * so the bridge logs what the device would schedule.
 */
using System;
using UnityEngine;

public static class LocalNotification
{
    /// <summary>
    /// Schedules notification id (a new one replaces the one with the same id) to fire after
    /// delay; option goes to the native side as given.
    /// </summary>
    public static void SendNotification(int id, TimeSpan delay, int option, string title, string message, string tag, string extra)
    {
        Debug.Log(string.Format("LocalNotification {0} [{1}] at {2:u}: {3} - {4}", id, tag, DateTime.Now + delay, title, message));
    }
}
