/*
 * Adds up play time across sessions in player prefs and logs milestones at 15 and then 30 minutes,
 * each once. Progress is stored, so a milestone already logged is not logged again. Once both are
 * done the object destroys itself, and the time is saved on destroy, pause and quit.
 */
using UnityEngine;

public class FirstDayLogger : MonoBehaviour
{

    float playTime;
    int progress;

    private void Start()
    {
        playTime = UPlayerPrefs.GetFloat("SYLARIO_Log_FirstDayPlayTime", 0f);
        progress = UPlayerPrefs.GetInt("SYLARIO_Log_FirstDayProgress", 0);

        GDDebug.Print($"FBPB FD tim:{playTime} pro:{progress}");
    }

    void Update()
    {
        // Progress 0 waits for 900 seconds and progress 1 for 1800 seconds. Progress 2 or more
        // ends logging in the first frame.
        playTime += Time.deltaTime;
        if (progress == 0)
        {
            if (playTime >= 15 * 60)
            {
                GDLog.FBPlayTimeOnFirstDay(15);
                UPlayerPrefs.SetFloat("SYLARIO_Log_FirstDayPlayTime", playTime);
                UPlayerPrefs.SetInt("SYLARIO_Log_FirstDayProgress", ++progress);
            }
        }
        else if (progress == 1)
        {
            if (playTime >= 30 * 60)
            {
                GDLog.FBPlayTimeOnFirstDay(30);
                UPlayerPrefs.SetFloat("SYLARIO_Log_FirstDayPlayTime", playTime);
                UPlayerPrefs.SetInt("SYLARIO_Log_FirstDayProgress", ++progress);
            }
        }
        else
        {
            GDDebug.Print($"FBPB FD Over");
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        GDDebug.Print($"FBPB FD des {playTime}");
        UPlayerPrefs.SetFloat("SYLARIO_Log_FirstDayPlayTime", playTime);
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            GDDebug.Print($"FBPB FD pause {playTime}");
            UPlayerPrefs.SetFloat("SYLARIO_Log_FirstDayPlayTime", playTime);
        }
    }
    private void OnApplicationQuit()
    {
        GDDebug.Print($"FBPB FD quit {playTime}");
        UPlayerPrefs.SetFloat("SYLARIO_Log_FirstDayPlayTime", playTime);
    }
}
