/*
 * Shows one answer word for the player's current unlocked level and closes itself when none can be
 * found. CalculateAnAnswer finds the level from the unlocked world, sub-world and level indices.
 * It decrypts the level's answer string, splits it on '|', then picks the answer that matches the
 * first unfinished progress entry.
 */
using System.Collections.Generic;
using BetaLog;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class AnswerDialog : Dialog
{
    public Text answerText;
    protected override void Start()
    {
        base.Start();
        // An empty result closes the dialog at once, before answerText is touched.
        answer = CalculateAnAnswer();
        if(string.IsNullOrEmpty(answer))
        {
            Close();
            return;
        }
        answerText.text = answer;
    }
    
    
    public void Claim()
    {
        Close();
    }

    private string answer;
    private string CalculateAnAnswer()
    {
        int worldIndex = AppFacade.Instance.GetDataManager().LevelData.UnlockedWorld;
        int subWorldIndex = AppFacade.Instance.GetDataManager().LevelData.UnlockedSubWorld;
        int levelIndex = AppFacade.Instance.GetDataManager().LevelData.UnlockedLevel;

        // Each index is checked against its list in turn; any index out of range gives an empty
        // answer, which closes the dialog.
        if (AppFacade.Instance.GetDataManager().WordData.wordLib.worldlist.Count <= worldIndex)
        {
            return string.Empty;
        }

        if (AppFacade.Instance.GetDataManager().WordData.wordLib.worldlist[worldIndex].subworldlist.Count <= subWorldIndex)
        {
            return string.Empty;
        }

        if (AppFacade.Instance.GetDataManager().WordData.wordLib.worldlist[worldIndex].subworldlist[subWorldIndex].gamelevellist.Count <= levelIndex)
        {
            return string.Empty;
        }


        GameLevel gameLevel = AppFacade.Instance.GetDataManager().WordData.wordLib.worldlist[worldIndex].subworldlist[subWorldIndex].gamelevellist[levelIndex];
        List<string> answerList = XUtils.BuildListFromString<string>(DESEncrypt.DesDecrypt(gameLevel.answers), '|');

        string[] progress = AppFacade.Instance.GetDataManager().LevelData.LevelProgress;

        string answer = string.Empty;
        // When progress has fewer entries than there are answers, the first answer is used. For
        // example, 2 progress entries against 3 answers gives answerList[0].
        if(progress.Length == 0 || progress.Length < answerList.Count)
        {
            answer = answerList[0];
        }
        else
        {
            // Otherwise the first progress entry that contains a '0' picks the answer at the same
            // index, clamped to the last answer. For example, progress {"1","1","0"} with answers
            // {A,B,C} gives C. If no entry contains '0', the answer stays empty.
            for (int i = 0; i < progress.Length; i++)
            {
                if (progress[i].Contains("0"))
                {
                    if(i >= answerList.Count)
                    {
                        answer = answerList[answerList.Count - 1];
                    }    
                    else
                    {
                        answer = answerList[i];
                    }
                    break;
                }
            }
        }

        return answer;
    }
}
