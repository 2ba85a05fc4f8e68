// Stand-in for the community threading helper "Loom": RunAsync runs work on a worker thread, QueueOnMainThread hands
// work back to the frame loop, which runs it at the start of the next frame (Engine.QueueOnMainThread).
using System;
using System.Threading.Tasks;
using UnityEngine;

public static class Loom
{
    public static void RunAsync(Action action)
    {
        Task.Run(() =>
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        });
    }

    public static void QueueOnMainThread(Action action) { Engine.QueueOnMainThread(action); }
}
