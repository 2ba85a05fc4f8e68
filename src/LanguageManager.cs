/*
 * Chooses the code given to Language.settings.defaultLangCode (FR, DE or EN) and switches the
 * language. The choice comes from the saved PlayerData.Player_Language when the language key
 * exists, and otherwise from the device's system language, which is then saved. IsEnglish repeats
 * the same decision without changing any state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 语言管理器
/// </summary>
public class LanguageManager : MonoBehaviour
{

    /// <summary>
    /// Progress counts as any of: world + level + subWorld above 1, world equal to 1, or subWorld
    /// equal to 1. Example: world 0, level 2, subWorld 0 sums to 2. For such a player without the
    /// OldPlayer flag, the language key is created, so the saved-language branch is used. Because
    /// OldPlayer is then set to 1 on every call, this check takes effect only once.
    /// </summary>
    public void CheckLanguage()
    {
        if (AppFacade.Instance.GetDataManager().LevelData.CurrentWorld + AppFacade.Instance.GetDataManager().LevelData.CurrentLevel +
            AppFacade.Instance.GetDataManager().LevelData.CurrentSubWorld > 1 ||
                AppFacade.Instance.GetDataManager().LevelData.CurrentWorld == 1 ||
                    AppFacade.Instance.GetDataManager().LevelData.CurrentSubWorld == 1)
        {
            if (CPlayerPrefs.GetInt("OldPlayer", 0) == 0)
            {
                CPlayerPrefs.SetInt("Player_Languages_info_word", 0);
            }
        }
        CPlayerPrefs.SetInt("OldPlayer", 1);
        // Only the key's presence decides the branch; its stored value is not read. France maps to
        // FR, Germany to DE, and any other value to EN.
        if (CPlayerPrefs.HasKey("Player_Languages_info_word"))
        {
            int type = AppFacade.Instance.GetDataManager().PlayerData.Player_Language;
            if (type == (int)LanguageConfig.France)
            {
                Language.settings.defaultLangCode = "FR";
            }
            else if (type == (int)LanguageConfig.Germany)
            {
                Language.settings.defaultLangCode = "DE";
            }
            else
            {
                Language.settings.defaultLangCode = "EN";
            }
            Language.SwitchLanguage();
        }
        else
        {
            // With no saved key, the device language picks the code. Anything other than French or
            // German falls back to English, and the choice is written to PlayerData.
            if (Application.systemLanguage == SystemLanguage.French)
            {
                Language.settings.defaultLangCode = "FR";
                AppFacade.Instance.GetDataManager().PlayerData.Player_Language = (int)LanguageConfig.France;
            }
            else if (Application.systemLanguage == SystemLanguage.German)
            {
                Language.settings.defaultLangCode = "DE";
                AppFacade.Instance.GetDataManager().PlayerData.Player_Language = (int)LanguageConfig.Germany;
            }
            else
            {
                Language.settings.defaultLangCode = "EN";
                AppFacade.Instance.GetDataManager().PlayerData.Player_Language = (int)LanguageConfig.English;
            }
            Language.SwitchLanguage();
        }
        BetaLog.Log.Error("确定词库" + Language.settings.defaultLangCode);
    }

    /// <summary>
    /// With the key present, type 0 or any value at or above English's enum value counts as
    /// English. Without the key, only a French or German system language returns false.
    /// </summary>
    public static bool IsEnglish()
    {
        if (CPlayerPrefs.HasKey("Player_Languages_info_word"))
        {
            int type = AppFacade.Instance.GetDataManager().PlayerData.Player_Language;
            if (type == 0 || type >= (int)LanguageConfig.English)
            {
                return true;
            }
            return false;
        }
        else
        {
            if (Application.systemLanguage == SystemLanguage.French)
            {
                return false;
            }
            else if (Application.systemLanguage == SystemLanguage.German)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
