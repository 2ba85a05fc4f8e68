/// <summary>
/// Checks whether the word bank needs an update, for example after a language change.
/// </summary>
public class AppResources
{
    public static void Check()
    {
        // 如果游戏切换了语言,检测单词库版本更新情况
        AppFacade.Instance.GetUpdateWordBankManager().CheckWordBankNeedUpdate();
    }

}
