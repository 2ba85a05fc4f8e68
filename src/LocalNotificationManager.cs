/*
 * Schedules the game's local notifications, each through LocalNotification.SendNotification with a
 * numeric id, a delay, localized title and text from Language.Get, and a category string.
 * SendNotificationAWord is the bundled entry point: it queues an online-reward reminder, a daily
 * reminder and answer hints. The answer hint reads level data from AppFacade's data manager to
 * pick a word, and the daily reminder also writes its id to CryptoPlayerPrefsX. Every method
 * catches its own exceptions, so a failure skips only that notification.
 */
using System;
using System.Collections.Generic;
using BetaLog;

using UnityEngine;

public class LocalNotificationManager : MonoBehaviour
{
    public LocalNotificationManager()
    {
    }

    public void SendNotificationAWord()
    {
        // The arguments 1, 0, 0, 0 give a one-day delay.
        SendNotification_Online(1, 0, 0, 0);
        SendNotification_Daily();
        SendAnswerNotification();
    }

    public void SendButterflyNotify()
    {
        try
        {
            // new TimeSpan(0, 1, 30, 0) is days, hours, minutes, seconds, so this fires 1 hour 30
            // minutes from now.
            LocalNotification.SendNotification(
                402,
                new TimeSpan(0, 1, 30, 0),
                16200,
                Language.Get("GAME_TITLE"),
                Language.Get("Butterfly_Notify_des"),
                "Butterfly",
                string.Empty);
        }
        catch (Exception e)
        {
        }
    }

    public void SendAnswerNotification()
    {
        try
        {
            // Indexes the word library by the unlocked world, subworld and level. An out-of-range
            // index throws, and the catch below only logs it, so no answer notification is sent.
            GameLevel gameLevel = AppFacade.Instance.GetDataManager().WordData.wordLib.worldlist[AppFacade.Instance.GetDataManager().LevelData.UnlockedWorld].subworldlist[AppFacade.Instance.GetDataManager().LevelData.UnlockedSubWorld].gamelevellist[AppFacade.Instance.GetDataManager().LevelData.UnlockedLevel];
            // The stored answers are DES-decrypted and split on '|' into the level's answer list.
            List<string> lstAnswer = XUtils.BuildListFromString<string>(DESEncrypt.DesDecrypt(gameLevel.answers), '|');

            var ar_Answer = AppFacade.Instance.GetDataManager().LevelData.LevelProgress;
            string word = string.Empty;
            // With no progress array, the hint is the first answer.
            if (ar_Answer == null)
            {
                word = lstAnswer[0];
            }
            else if (ar_Answer.Length == 0 || ar_Answer.Length < lstAnswer.Count)
            {
                for (var i = 0; i < lstAnswer.Count; i++)
                {
                    word = lstAnswer[0];
                }
            }
            else
            {
                for (int i = 0; i < ar_Answer.Length; i++)
                {
                    // Picks the answer for the first progress entry containing "0". An index past
                    // the answer list is clamped to the last answer. If no entry contains "0",
                    // word stays empty.
                    if (ar_Answer[i].Contains("0"))
                    {
                        if (i >= lstAnswer.Count)
                        {
                            word = lstAnswer[lstAnswer.Count - 1];
                        }
                        else
                        {
                            word = lstAnswer[i];
                        }
                        break;
                    }
                }
            }

            ActualSendAnswerNotification(Language.Get("GAME_TITLE"), word);
        }
        catch(Exception e)
        {
            Log.Info(e.StackTrace);
        }
    }

    public void ActualSendAnswerNotification(string title, string message)
    {
        try
        {
            string content = string.Format(Language.Get("Noti_Answer_Des"), message);
            // Ids 1, 2 and 3 repeat the same hint after 2, 3 and 4 days.
            LocalNotification.SendNotification(
                1, 
                new TimeSpan(2, 0, 0, 0), 
                16200, 
                title,
                content, 
                "Answer", Language.Get("Noti_Answer_Title"));

            LocalNotification.SendNotification(
                2,
                new TimeSpan(3, 0, 0, 0),
                16200,
                title,
                content,
                "Answer", Language.Get("Noti_Answer_Title"));

            LocalNotification.SendNotification(
                3,
                new TimeSpan(4, 0, 0, 0),
                16200,
                title,
                content,
                "Answer", Language.Get("Noti_Answer_Title"));
        }
        catch
        {
            BetaLog.Log.Error("ActualSendAnswerNotification");
        }
    }

    public void SendNotification(string title, List<string> message)
    {
        try
        {
            // Random.Range with ints excludes the upper bound, so the index runs from 0 to Count -
            // 1. An empty list throws there and is caught below.
            string msg = "Stuck on current level? try the word \"" + message[UnityEngine.Random.Range(0, message.Count)] + "\"";
            LocalNotification.SendNotification(1, new TimeSpan(2, 0, 0, 0), 16200, title, msg, string.Empty, string.Empty);
        }
        catch
        {
            BetaLog.Log.Error("CancalNotification_Online");
        }
    }

    public void SendNotification_Online(int day, int h, int m, int s)
    {
        try
        {
            LocalNotification.SendNotification(301, new TimeSpan(day, h, m, s), 16200, Language.Get("GAME_TITLE"), Language.Get("Noti_Reward_Des"), "OnlineGift", Language.Get("Noti_Reward_Title"));
        }
        catch (Exception ex)
        {
            Log.Error("CancalNotification_Online" + ex);
        }
    }

    public void SendNotification_backPlay()
    {
        try
        {
            string titleText = Language.Get("Noti_Back_Title");
            string desText = Language.Get("Noti_Back_Des");
            // Ids 202 and 203 send the same come-back text after 3 and 4 days.
            LocalNotification.SendNotification(
                202,
                new TimeSpan(3, 0, 0, 0),
                16200,
                Language.Get("GAME_TITLE"),
                desText,
                "OnlineGift", titleText);

            LocalNotification.SendNotification(
                203,
                new TimeSpan(4, 0, 0, 0),
                16200,
                Language.Get("GAME_TITLE"),
                desText,
                "OnlineGift", titleText);
        }
        catch (Exception e)
        {
        }
    }

    public void SendNotification_Daily()
    {
        try
        {
            int[] notif_ids = new int[]{401};
            DateTime currentDate = DateTime.Today;
            DateTime currentDiff = DateTime.Now;
            DateTime helpDate = currentDate.AddHours(13);
            // The delay runs to 13:00 today. For example, at 15:00 it is -2 hours, so the target
            // moves to 13:00 tomorrow, giving 22 hours.
            TimeSpan SendTime = helpDate.Subtract(currentDiff);
            if (SendTime < TimeSpan.Zero)
            {
                helpDate = currentDate.AddDays(1);
                helpDate = helpDate.AddHours(13);
                SendTime = helpDate.Subtract(currentDiff);
            }
            // When this check is true, id 401 carries the "Finish" texts. Otherwise id 101 carries
            // the plain daily texts, with the same delay.
            if (CUtils.GetTodayisnotPlayed(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day))
            {
                LocalNotification.SendNotification(401, SendTime, 16200, Language.Get("GAME_TITLE"), Language.Get("Noti_Daily_DesFinish"), "Daily", Language.Get("Noti_Daily_TitleFinish"));
            }
            else
            {
                LocalNotification.SendNotification(101, SendTime, 16200, Language.Get("GAME_TITLE"), Language.Get("Noti_Daily_Des"), "Daily", Language.Get("Noti_Daily_Title"));
            }
            // After scheduling, the array holding 401 is saved under "LocalNotification_Daily".
            CryptoPlayerPrefsX.SetIntArray("LocalNotification_Daily", notif_ids);
        }
        catch (Exception ex)
        {
            Log.Error("LocalNotification_Daily" + ex);
        }
    }
}
