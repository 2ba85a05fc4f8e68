/*
 * Per-game bookkeeping of the bonus words: the progress target is set when a game begins, and
 * every newly found extra word adds to the player's bonus progress, to the level's count and to the
 * bonus-word quests.
 */
public static class PerGameInitial
{
    /// <summary>
    /// A player who never had a bonus target gets the default one.
    /// </summary>
    public static void GameBeginningCheck()
    {
        PlayerData playerData = AppFacade.Instance.GetDataManager().PlayerData;
        if (playerData.ExtraTarget <= 0)
        {
            playerData.ExtraTarget = Const.ExtraTarget;
        }
    }

    public static void FindExtraWord()
    {
        AppFacade.Instance.GetDataManager().PlayerData.ExtraProgress++;
        LevelMaster.instance.gamePtr.bonusWordCount++;
        AppFacade.Instance.GetEventQuestManager().AddItemNum(Const.EventQuestType.BOUNS, 1);
    }
}
