/// <summary>
/// The word-bank languages as PlayerData.Player_Language stores them. 1 and 2 are the indices
/// AsyncLoadScene reads as French and German; LanguageManager counts 0 and anything from English
/// up as English.
/// </summary>
public enum LanguageConfig
{
    France = 1,
    Germany = 2,
    English = 3,
}
