/*
 * The game's localized strings. settings.defaultLangCode ("EN", "FR", "DE") picks the language;
 * SwitchLanguage loads that language's table, Resources "Languages/<code>" (a JSON object of key to
 * text). Get answers the text for a key, or the key itself when the table has none.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class Language
{
    public class LanguageSettings
    {
        public string defaultLangCode = "EN";
    }

    public static readonly LanguageSettings settings = new LanguageSettings();

    private static Dictionary<string, string> strings;
    private static string loadedCode;

    /// <summary>
    /// Loads the table of settings.defaultLangCode.
    /// </summary>
    public static void SwitchLanguage()
    {
        loadedCode = settings.defaultLangCode;
        strings = new Dictionary<string, string>();
        TextAsset table = Resources.Load<TextAsset>("Languages/" + loadedCode);
        if (table == null)
        {
            Debug.LogWarning("Language: no string table for " + loadedCode);
            return;
        }
        strings = JsonConvert.DeserializeObject<Dictionary<string, string>>(table.text) ?? strings;
    }

    public static string Get(string key)
    {
        if (strings == null || loadedCode != settings.defaultLangCode)
        {
            SwitchLanguage();
        }
        string text;
        return key != null && strings.TryGetValue(key, out text) ? text : key;
    }
}
