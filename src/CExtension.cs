/*
 * Extension helpers for UI text. One sets a GameObject's Text only when it has one, and another
 * writes seconds as a prefix plus minutes:seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public static class CExtension
{
    public static void SetText(this GameObject obj, string value)
    {
        var text = obj.GetComponent<Text>();
        if (text != null)
        {
            text.text = value;
        }
    }

    public static void SetText(this Text objText, string value)
    {
        objText.text = value;
    }

    public static void SetTimeText(this Text text, string preFix, int time)
    {
        var timeSpan = System.TimeSpan.FromSeconds(time);
        // Hours are dropped: 3725 seconds shows as "02:05", not "62:05".
        text.text = preFix + string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
    }
}
