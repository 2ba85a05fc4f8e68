/*
 * Hands the back key (Escape) to the listeners: the highest priority first and, within one
 * priority, the latest added first, until one returns true (it consumed the press).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KeyEventManager : MonoBehaviour
{
    public enum Priority
    {
        normal,
        higher,
        hppp,
    }

    private readonly SortedDictionary<Priority, List<Func<bool>>> backPressListeners = new SortedDictionary<Priority, List<Func<bool>>>();

    public void AddBackPressListener(Priority priority, Func<bool> listener)
    {
        List<Func<bool>> listeners;
        if (!backPressListeners.TryGetValue(priority, out listeners))
        {
            listeners = new List<Func<bool>>();
            backPressListeners[priority] = listeners;
        }
        listeners.Add(listener);
    }

    public void RemoveBackPressListener(Priority priority, Func<bool> listener)
    {
        List<Func<bool>> listeners;
        if (backPressListeners.TryGetValue(priority, out listeners))
        {
            listeners.Remove(listener);
        }
    }

    /// <summary>
    /// After every Update, so a scene's own back handling (FirstSceneController) still sees the dialog that this
    /// press closes.
    /// </summary>
    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackPressed();
        }
    }

    private void OnBackPressed()
    {
        var priorities = new List<Priority>(backPressListeners.Keys);
        priorities.Reverse();
        foreach (Priority priority in priorities)
        {
            List<Func<bool>> listeners = new List<Func<bool>>(backPressListeners[priority]);
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                if (listeners[i]())
                {
                    return;
                }
            }
        }
    }
}
