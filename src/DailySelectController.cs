/*
 * Controller of the map's daily puzzle selection: whether today's puzzle was played, its play, the
 * locked hint, the star effect and today's stars after a daily game, and the stone the player last clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailySelectController : MonoBehaviour
{
    public static DailySelectController instance;

    public GameObject getStarEffect;
    public Text getStarText;
    public MapDailyTodayStars todayStars;

    [NonSerialized] public int CurrentClickNum;
    [NonSerialized] public Sprite CurrentClickSprite;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// True once today's daily puzzle has been played.
    /// </summary>
    public bool getDailyPlayState()
    {
        DateTime now = DateTime.Now;
        return !CUtils.GetTodayisnotPlayed(now.Year, now.Month, now.Day);
    }

    /// <summary>
    /// The panel's play: today's puzzle in daily mode, as the daily item opens the first one; once
    /// today is played the panel stays.
    /// </summary>
    public void ClickPlay()
    {
        if (getDailyPlayState())
            return;
        AppFacade.Instance.GetDataManager().LevelData.gameMode = LevelData.GameMode.Daily;
        AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync(PreloadDefine.DAILY_SCENE);
    }

    public void ShowLockedGuide()
    {
        Toast.instance.ShowMessage(Language.Get("Guide_DailyUnlock"), 2.5f, ToastPositionEnum.high);
    }

    /// <summary>
    /// Shows the stars won in the daily game just played.
    /// </summary>
    public void DoGetStarEffect(int star)
    {
        getStarText.text = "x" + star;
        getStarEffect.SetActive(true);
        todayStars.ShowStars(star);
        Sound.instance.Play(Sound.Others.ProgressIncrease);
    }
}
