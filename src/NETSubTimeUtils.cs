/*
 * Start-up timing: each record logs its label with the time since the previous record and since the first.
 */
using System.Diagnostics;

public static class NETSubTimeUtils
{
    static Stopwatch watch;
    static long lastMilliseconds;

    public static void StopWatchRecord(string label)
    {
        if (watch == null) watch = Stopwatch.StartNew();
        long now = watch.ElapsedMilliseconds;
        BetaLog.Log.Info(string.Format("{0}: +{1} ms ({2} ms)", label, now - lastMilliseconds, now));
        lastMilliseconds = now;
    }
}
