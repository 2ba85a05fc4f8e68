/*
 * Fills the daily-word hint by inserting the given word into the localized Guide_DailyWord text.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyWordGuide : NoviceGuide
{
    public Text text;

    public void SetText(string word)
    {
        text.text = string.Format(Language.Get("Guide_DailyWord"), word);
    }
}
