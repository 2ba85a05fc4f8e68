/*
 * Keeps two scores: the per-round PlayerScore, whose storage depends on the current game mode and
 * level, and the lifetime All_PlayerScore. The scoring helpers all add through PlayerScore, so
 * points count only where its getter and setter accept them. Setting All_PlayerScore records the
 * old total in LastAllScore, fires the score event, may upload to Firebase and feeds the
 * difference to event quests. SyncScore replaces the total from another source and shifts the
 * leaderboard baseline so the unsent gain is kept.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 分数数据存储
/// </summary>
public class ScoreData:IData
{
    private int m_LastAllScore = 0;
    private int m_All_PlayerScore;
    public ScoreData()
    {

    }

    public void Initilize()
    {
        m_All_PlayerScore = CPlayerPrefs.GetInt("All_PlayerScore", 0);
        // This is read after the total, so a missing LastAllScore key defaults to the loaded total
        // and gives a zero difference at start.
        m_LastAllScore = CPlayerPrefs.GetInt("PlayerLastAllScore", this.All_PlayerScore);
    }

    /// <summary>
    ///  玩家分数
    /// </summary>
    public int PlayerScore
    {
        get
        {
            // Daily mode reads its own key. Butterfly mode uses the Halloween score during that
            // event, and otherwise the in-memory ButterflyScore, but only on the last butterfly
            // level. Other modes read the stored score only on the last level, and every other
            // case reads 0.
            if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.Daily)
            {
                return CPlayerPrefs.GetInt("Playerscore_daily", 0);
            }
            if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.ButterFly)
            {
                if (CUtils.IsHalloweenGame())
                {
                    return AppFacade.Instance.GetDataManager().BigActivitysdata.halloweenScore;
                }
                if (AppFacade.Instance.GetDataManager().LevelData.IsLastButterflyLevel())
                {
                    return this.ButterflyScore;
                }
                else
                {
                    return 0;
                }
            }
            if (AppFacade.Instance.GetDataManager().LevelData.IsLastLevel())
            {
                return CPlayerPrefs.GetInt("Playerscore", 0);
            }
            else
            {
                return 0;
            }
        }


        set
        {
            if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.Daily)
            {

                CPlayerPrefs.SetInt("Playerscore_daily", value);

            }
            else if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.ButterFly)
            {
                if (CUtils.IsHalloweenGame())
                {
                    AppFacade.Instance.GetDataManager().BigActivitysdata.halloweenScore = value;
                    //经验条的显示
                    EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PlayerScoreChanged);
                    return;
                }
                // A value of 0 is accepted on any butterfly level, so ClearScore can reset it. Any
                // other write outside the last butterfly level is dropped without firing the
                // event.
                if (AppFacade.Instance.GetDataManager().LevelData.IsLastButterflyLevel() || value == 0)
                {
                    this.ButterflyScore = value;
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Outside the last level the write is discarded, so += on PlayerScore there has no
                // effect.
                if (!AppFacade.Instance.GetDataManager().LevelData.IsLastLevel())
                {
                    return;
                }
                SetPlayerScore(value);
            }

            //经验条的显示
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PlayerScoreChanged);
        }
    }

    /// <summary>
    ///  设置玩家分数
    /// </summary>
    private void SetPlayerScore(int value)
    {
        // A failure to store the score is logged and not rethrown, so the caller still fires the
        // score event.
        try
        {
            CPlayerPrefs.SetInt("Playerscore", value);
        }
        catch (Exception ex)
        {
            BetaLog.Log.Exception(ex);
        }
    }

    /// <summary>
    /// This value is not persisted; it lives only as long as this object.
    /// </summary>
    public int ButterflyScore { get; set; }

    public int LastAllScore
    {
        get
        {
            return m_LastAllScore;
        }

        set
        {
            m_LastAllScore = value;
            CPlayerPrefs.SetInt("PlayerLastAllScore", value);
        }
    }

    /// <summary>
    ///  清除分数
    /// </summary>
    public void ClearScore()
    {
        PlayerScore = 0;
    }
    /// <summary>
    /// 多次填多余的字符 加分数
    /// </summary>
    /// <param name="word">字符串长度</param>
    public void ExtraWord(string word)
    {

        // Lengths 0 to 3 add 1 point, and each longer letter adds one more, up to 7 letters; a
        // word of 8 or more letters adds nothing. "apple" adds 3.
        switch (word.Length)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                this.PlayerScore += 1;
                break;
            case 4:
                PlayerScore += 2;
                break;
            case 5:
                PlayerScore += 3;
                break;
            case 6:
                PlayerScore += 4;
                break;
            case 7:
                PlayerScore += 5;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 连续消
    /// </summary>
    public void comboword(int combo)
    {
        if (AppFacade.Instance.GetDataManager().LevelData.IsLastLevel() || AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.Daily
            || AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.ButterFly)
        {
            // The bonus is capped at 6, so a combo of 9 adds 6 and a combo of 4 adds 4.
            if (combo > 6)
            {
                PlayerScore += 6;
            }
            else
            {
                PlayerScore += combo;
            }
        }
    }
    public void GetExtraScores(int score)
    {
        PlayerScore += score;
    }
    public void GetOneWord()
    {
        PlayerScore += 1;
    }
    public void DailyGetAStar()
    {
        PlayerScore += 3;
    }
    public void DailyAddStarScore()
    {
        PlayerScore += 3;
    }

    /// <summary>
    ///  全部玩家分数
    /// </summary>
    public int All_PlayerScore
    {
        get { return m_All_PlayerScore; }
        set
        {
            // This must run before the field changes, because LastAllScore keeps the old total so
            // the quest call below receives the increase. Going from 100 to 130 adds 30.
            LastAllScore = this.All_PlayerScore;
            m_All_PlayerScore = value;
            CPlayerPrefs.SetInt("All_PlayerScore", value);
            //经验条的显示
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PlayerScoreChanged);
            // The Firebase upload needs all four conditions, including a Facebook user ID longer
            // than 2 characters.
            if (AppFacade.Instance.GetDataManager().FireBaseData != null
                && Facebook.Unity.FB.IsLoggedIn
                && AppFacade.Instance.GetDataManager().FireBaseData.FBUserID.Length > 2
                && AppFacade.Instance.GetFireBaseManager() != null)
            {
                AppFacade.Instance.GetFireBaseManager().UploadScore(All_PlayerScore + string.Empty);//多设备同步加分数
            }
            AppFacade.Instance.GetEventQuestManager().AddItemNum(Const.EventQuestType.SCORE, this.All_PlayerScore - this.LastAllScore);
        }

    }

    public void SyncScore(int score)
    {
        int previousScore = 0;
        if (int.TryParse(AppFacade.Instance.GetDataManager().RankData.PreviousScore, out previousScore))
        {
            // addScore is the gain not yet uploaded, and moving the baseline to score minus
            // addScore keeps that gain. With total 500, baseline 450 and incoming 800, the
            // baseline becomes 750 and the next upload still sees 50. If the incoming score is not
            // larger than the gain, the baseline becomes 0.
            int addScore = this.All_PlayerScore - previousScore;
            if (score > addScore)
            {
                AppFacade.Instance.GetDataManager().RankData.PreviousScore = (score - addScore) + string.Empty;
            }
            else
            {
                AppFacade.Instance.GetDataManager().RankData.PreviousScore = "0";
            }
            AppFacade.Instance.GetDataManager().ProcessData.rankUploadInfo += "同步" + addScore + ",";
        }
        else
        {
            // With an unreadable baseline the incoming score itself becomes the baseline, so the
            // next upload starts from a gain of 0.
            AppFacade.Instance.GetDataManager().ProcessData.rankUploadInfo += "同步0,";
            AppFacade.Instance.GetDataManager().RankData.PreviousScore = score + string.Empty;
        }
        // The field is written directly rather than through All_PlayerScore, so a sync updates
        // neither LastAllScore nor event quests.
        m_All_PlayerScore = score;
        CPlayerPrefs.SetInt("All_PlayerScore", score);
        //经验条的显示
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PlayerScoreChanged);
        if (AppFacade.Instance.GetDataManager().FireBaseData != null
            && Facebook.Unity.FB.IsLoggedIn
            && AppFacade.Instance.GetDataManager().FireBaseData.FBUserID.Length > 2
            && AppFacade.Instance.GetFireBaseManager() != null)
        {
            AppFacade.Instance.GetFireBaseManager().UploadScore(All_PlayerScore + string.Empty);//多设备同步加分数
        }
    }

}
