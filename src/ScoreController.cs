/*
 * Keeps a running score in CPlayerPrefs under EN_Score and raises onScoreChanged after each
 * change.
 */
using System;
using UnityEngine;

public class ScoreController : MonoBehaviour
{
    public const int NormalScore = 5;
    public static Action onScoreChanged;

    private string KEY = "EN_Score";

    void Awake()
    {
        Instance = this;
    }

    public void CountLastScore()
    {
        // An empty score is seeded from progress. For example, unlocked level 11 gives (11 − 1) ×
        // 5 = 50. A score that is already non-zero is left alone.
        if (CPlayerPrefs.GetInt(KEY, 0) == 0)
        {
            AddScore(GetNormalLevelScore());
        }

        if(onScoreChanged != null)
        {
            onScoreChanged();
        }


    }

    private int GetNormalLevelScore()
    {
        int currentLevel = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
        return (currentLevel - 1) * NormalScore;
    }


    public void AddScore(int score)
    {
        // Reads, adds and writes back the stored value, so a negative score lowers it.
        CPlayerPrefs.SetInt(KEY, CPlayerPrefs.GetInt(KEY, 0) + score);
        if(onScoreChanged != null)
        {
            onScoreChanged();
        }
    }

    public int GetScore()
    {
        return CPlayerPrefs.GetInt(KEY, 0);
    }

    public static ScoreController Instance = null;
}
