/*
 * The bonus-word box of the play screen. It remembers the extra words found in this level (and
 * hands them to PlayerData, whose list ExtraWordDialog shows), shows
 * whether the bonus words are unlocked and how far the bonus progress is, and opens the reward box
 * once the progress reaches its target (the box takes the target off the progress when it opens).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExtraWordComponent : MonoBehaviour
{
    public List<string> extraWords = new List<string>();
    public GameObject lockObject;
    public Image progressImage;
    public ExtraWordBox extraWordBox;

    /// <summary>
    /// The reward box stays hidden until the progress is full.
    /// </summary>
    void Awake()
    {
        extraWordBox.gameObject.SetActive(false);
    }

    public void Init()
    {
        ShowProgress();
    }

    public void ShowExtraWord(bool unlocked = false)
    {
        lockObject.SetActive(!unlocked);
    }

    /// <summary>
    /// True for a word already found in this level; a new word is remembered and gives false.
    /// </summary>
    public bool CheckIfWordHasFind(string word)
    {
        if (extraWords.Contains(word))
        {
            return true;
        }
        extraWords.Add(word);
        AppFacade.Instance.GetDataManager().PlayerData.SetExtraWords(extraWords);
        return false;
    }

    public void ClearExtrawords()
    {
        extraWords.Clear();
    }

    void Update()
    {
        ShowProgress();
        PlayerData playerData = AppFacade.Instance.GetDataManager().PlayerData;
        if (playerData.ExtraTarget > 0 && playerData.ExtraProgress >= playerData.ExtraTarget &&
            !extraWordBox.gameObject.activeSelf)
        {
            extraWordBox.gameObject.SetActive(true);
        }
    }

    private void ShowProgress()
    {
        PlayerData playerData = AppFacade.Instance.GetDataManager().PlayerData;
        progressImage.fillAmount = playerData.ExtraTarget > 0 ? Mathf.Clamp01((float)playerData.ExtraProgress / playerData.ExtraTarget) : 0;
    }
}
