/*
 * Progress of a daily game: one butterfly is caught per word, and the bar fills with the share of
 * the level's words caught so far. A caught butterfly flies to the bar's CenterPoint, where
 * GetFlowerEffect plays the flower effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyProgressBar : MonoBehaviour
{
    public GameObject DailyGameObject;
    public Image fillImage;
    public ParticleSystem flowerEffect;

    private int total;
    private int catched;

    public void Init(GameLevelData gameLevelData)
    {
        total = gameLevelData.answerList.Count;
        catched = 0;
        fillImage.fillAmount = 0;
    }

    public void CatchedButterfly(int count)
    {
        catched += count;
        fillImage.fillAmount = total > 0 ? Mathf.Clamp01((float)catched / total) : 0;
    }

    public void GetFlowerEffect()
    {
        flowerEffect.Play();
    }
}
