/*
 * Shared helper of the reward lists: GetRewardObj builds the entry that shows one reward (the icon of
 * reward id from Resources "Reward/<id>" and its count), which the caller parents into its list, and
 * OneSecondAction is raised once a second for the countdowns of the event items.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RewardUtils : MonoSingleton<RewardUtils>
{
    public event Action OneSecondAction;

    private float elapsed;

    void Update()
    {
        elapsed += Time.unscaledDeltaTime;
        if (elapsed < 1f)
        {
            return;
        }
        elapsed -= 1f;
        if (OneSecondAction != null)
        {
            OneSecondAction();
        }
    }

    public GameObject GetRewardObj(int id, int count)
    {
        GameObject reward = new GameObject("Reward_" + id);
        reward.AddComponent<RectTransform>();
        Image icon = reward.AddComponent<Image>();
        icon.sprite = Resources.Load<Sprite>("Reward/" + id);
        GameObject num = new GameObject("Num");
        num.AddComponent<RectTransform>();
        num.transform.SetParent(reward.transform, false);
        Text text = num.AddComponent<Text>();
        text.text = "x" + count;
        return reward;
    }
}
