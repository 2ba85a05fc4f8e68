/*
 * Records the days the player starts the game and derives a consecutive-login streak and weekly
 * login checks from them. The constructor loads the saved day list, falls back to an empty list
 * when that yields null, then calls PlayerLogin, so each new instance logs the current day.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

public class LocalInfo
{
    private List<string> loginday = new List<string>();
    public LocalInfo()
    {
        loginday = JsonConvert.DeserializeObject<List<string>>(UPlayerPrefs.GetString("CPlayerLoginDay",string.Empty));
        if(loginday == null)
        {
            loginday = new List<string>();
        }
        PlayerLogin();
    }

    /// <summary>
    /// 安装游戏识别时间（UTC时区）
    /// </summary>
    public DateTime InstallDateTimeUTC
    {
        // On the first read it stores the current UTC time as a string and returns it; later reads
        // parse that string back.
        get
        {
            if (UPlayerPrefs.HasKey("InstallTimeUTC"))
                return DateTime.Parse(UPlayerPrefs.GetString("InstallTimeUTC"));
            
            UPlayerPrefs.SetString("InstallTimeUTC", DateTime.UtcNow.ToString());
            return DateTime.UtcNow;
        }
    }

    /// <summary>
    /// 用户登录记录，每次启动登录
    /// </summary>
    public void PlayerLogin()
    {
        //检测下是不是同一天登陆
        string today = DateTime.Today.ToString();
        //当前是不是第二天登录的
        string yestoday = DateTime.Today.AddDays(-1).ToString();
        // Streak starts at 1; it only goes up when the last recorded day is yesterday and resets
        // to 1 on any other new day.
        int connectDay = UPlayerPrefs.GetInt("CrossyPlayerContinueLoginDays", 1);
        // Days are stored as DateTime.Today.ToString strings, so this match relies on the same
        // formatting being used each time.
        bool lastLoginYesterday = loginday != null && loginday.Count > 0 && loginday.Last() == yestoday;
        if (loginday != null && !loginday.Contains(today))
        {
            loginday.Add(today);
            SaveLoginDay();
            if (!lastLoginYesterday)
                UPlayerPrefs.SetInt("CrossyPlayerContinueLoginDays", 1);
        }
        if(lastLoginYesterday)
        {
            UPlayerPrefs.SetInt("CrossyPlayerContinueLoginDays", connectDay + 1);
        }
    }

    /// <summary>
    /// 获取这周是否有登录
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public bool GetTimeWeekHasLogin(DateTime time)
    {
        var hasLogin = false;
        // Checks only the five most recent recorded days; entries that don't parse are skipped.
        for(int i=0;i<5;i++)
        {
            if(loginday.Count - 1 - i >= 0)
            {
                DateTime day;
                if (DateTime.TryParse(loginday[loginday.Count - 1 - i], out day) && GetBoolSameWeek(day, time))
                    hasLogin = true;
            }
        }
        return hasLogin; ;
    }

    /// <summary>
    /// Treats weeks as Monday to Sunday: the gap must be under seven days and under dtmE's weekday
    /// number, with Sunday as 7. Example: with dtmE on a Wednesday (3), the Monday before, two days
    /// earlier, gives true, while the Sunday before, three days earlier, gives false.
    /// </summary>
    private bool GetBoolSameWeek(DateTime dtmS, DateTime dtmE)
    {
        TimeSpan ts = dtmE - dtmS;

        double dblDay = ts.TotalDays;

        int intWeek = Convert.ToInt32(dtmE.DayOfWeek);
        if (intWeek == 0)
            intWeek = 7;

        if(dblDay >= 7 || dblDay >= intWeek)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 连续登陆天数
    /// </summary>
    /// <returns></returns>
    public int GetContinueLoginDays()
    {
        return UPlayerPrefs.GetInt("CrossyPlayerContinueLoginDays",1);
    }

    /// <summary>
    /// 登陆总天数
    /// </summary>
    /// <returns></returns>
    public int GetTotalLoginDays()
    {
        if (loginday != null)
            return loginday.Count;

        return 1;
    }

    private void SaveLoginDay()
    {
        UPlayerPrefs.SetString("CPlayerLoginDay", JsonConvert.SerializeObject(loginday));
    }
}
