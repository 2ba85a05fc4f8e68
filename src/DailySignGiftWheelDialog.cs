/*
 * Runs a one-time lucky-wheel reward. Start labels the segments from the comma-separated
 * LuckyWheelRewadCount config and starts WheelRoutine. The routine spins the wheel up to MaxSpeed
 * and keeps it turning until Stop is pressed. It then picks a segment by weighted random from
 * LuckyWheelProbability, grants its reward, and eases the wheel onto that segment with an
 * overshoot. Update drives the pointer animation from the wheel angle each frame, and canClose
 * blocks Close until the routine reveals the award.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BetaLog;

public class DailySignGiftWheelDialog : Dialog
{
    /// <summary>
    /// Segment indices shared by both config lists and the Awards and WheelItemText arrays; the
    /// reward switch branches on them.
    /// </summary>
    private const int IndexHint2 = 0;
    private const int IndexCoin1 = 1;
    private const int IndexHint3 = 2;
    private const int IndexCoin2 = 3;
    private const int IndexHint1Sale = 4;
    private const int IndexCoin3 = 5;
    private const int IndexHint2Sale = 6;
    private const int IndexCoin4 = 7;

    [Header("转盘数据")]
    public Button BtnClose;
    public Button BtnStop;
    public GameObject Mask;
    public GameObject LightEffect;
    public Animator LightAni;
    public Transform RotationView;
    public Animation PointerAni;
    public GameObject[] Awards;
    public Text[] WheelItemText;

    public float speed;
    public float MaxSpeed = 100;
    int target;

    /// <summary>
    /// Per-segment amounts split from config; the parse calls in WheelRoutine need the picked entry
    /// to be an integer.
    /// </summary>
    private string[] RewardCountTextList;

    private bool canClickClose;

    protected override void Start()
    {
        base.Start();

        //动画播放完毕之后才能关闭
        canClose = false;

        GetComponent<Canvas>().worldCamera = Camera.main;
        BtnStop.gameObject.SetActive(false);
        BtnClose.gameObject.SetActive(false);
        BtnClose.onClick.AddListener(Close);
        Log.Info("转盘" + AppFacade.Instance.GetDataManager().BusinessData.ConfigData.RewardConfig.LuckyWheelRewadCount);
        // Needs at least 8 entries; the sale segments 4 and 6 keep their prefab text.
        RewardCountTextList = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.RewardConfig.LuckyWheelRewadCount.Trim().Split(',');
        //奖励数量显示
        WheelItemText[0].text = RewardCountTextList[0];
        WheelItemText[2].text = RewardCountTextList[2];
        WheelItemText[1].text = RewardCountTextList[1];
        WheelItemText[3].text = RewardCountTextList[3];

        WheelItemText[5].text = RewardCountTextList[5];
        WheelItemText[7].text = RewardCountTextList[7];


        StartCoroutine(WheelRoutine());
    }
    private void Update()
    {
        // The pointer phase restarts every 45-degree segment; at z = 100, the remainder of 10
        // gives v ≈ 0.778.
        float v = 1 - RotationView.eulerAngles.z % 45 / 45f;
        PointerAni["SpinWheelCursor"].time = v;
        PointerAni.Sample();
    }
    public override void Close()
    {
        if (canClose)
        {
            base.Close();
        }
    }

    //动画逻辑
    IEnumerator WheelRoutine()
    {
        yield return new WaitForSeconds(0.5f);
        LightAni.SetBool("IsTrue", true);
        LightEffect.SetActive(false);
        Mask.SetActive(false);
        //转动
        while (speed < MaxSpeed)
        {
            // Speed rises by 90 per second, so from 0 it reaches the default MaxSpeed of 100 in
            // about 1.1 seconds; a negative z rotation turns the wheel clockwise.
            speed = Mathf.MoveTowards(speed, MaxSpeed, Time.deltaTime * 90);
            RotationView.Rotate(0, 0, -speed * Time.deltaTime);
            yield return 0;
        }
        BtnStop.gameObject.SetActive(true);
        bool stoped = false;
        // Listeners are cleared before and after so repeated runs do not stack stop handlers.
        BtnStop.onClick.RemoveAllListeners();
        BtnStop.onClick.AddListener(() =>
        {
            Sound.instance.PlayButton(Sound.Button.Default);
            stoped = true;
            BtnStop.gameObject.SetActive(false);
            LightAni.SetBool("IsTrue", false);
            Log.Info("StopButtonClick");
        });

        while (!stoped)
        {
            RotationView.Rotate(0, 0, -speed * Time.deltaTime);
            yield return 0;
        }

        BtnStop.onClick.RemoveAllListeners();


        string[] probabilityList = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.RewardConfig.LuckyWheelProbability.Trim().Split(',');
        int total_probability = 0;
        for (int i = 0; i < probabilityList.Length; i++)
        {
            total_probability += int.Parse(probabilityList[i]);
        }
        Log.Info("total_probability==========" + total_probability);

        // The roll falls in 1..total, and weights are subtracted in order until it drops to 0 or
        // below. With weights 10, 20 and a roll of 25: 25 − 10 = 15, then 15 − 20 = −5, so the
        // target is 1. Only the first 8 weights are checked.
        int random = UnityEngine.Random.Range(1, total_probability + 1);
        for (int i = 0; i < 8; i++)
        {
            random -= int.Parse(probabilityList[i]);
            if (random <= 0)
            {
                target = i;
                break;
            }
        }
        Log.Info("target=========" + target);
        // Coin and hint segments credit the reward, update the award label and record statistics;
        // the two sale segments only add half-time hints.
        switch (target)
        {
            //目标是金币
            case IndexCoin1:
            case IndexCoin2:
            case IndexCoin3:
            case IndexCoin4:

                int coin = int.Parse(RewardCountTextList[target]);
                //金币领取
                AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(coin);
                Awards[target].GetComponentInChildren<Text>().text = "" + coin;
                AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.daily_sign, 0, 0, 0, coin);
                break;
            case IndexHint2:
                int hintCount = int.Parse(RewardCountTextList[target]);
                AppFacade.Instance.GetDataManager().SkillData.AddSpecificHintCount(hintCount);
                Awards[target].GetComponentInChildren<Text>().text = "" + hintCount;
                AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.daily_sign, 0, hintCount, 0, 0);
                break;
            case IndexHint3:
                int hint2Count = int.Parse(RewardCountTextList[target]);
                AppFacade.Instance.GetDataManager().SkillData.AddMultiHintCount(hint2Count);
                Awards[target].GetComponentInChildren<Text>().text = "" + hint2Count;
                AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.daily_sign, 0, 0, hint2Count, 0);
                break;
            case IndexHint1Sale:
                int hintSaleCount = int.Parse(RewardCountTextList[target]);
                AppFacade.Instance.GetDataManager().SkillData.AddHintHalfTime(0, hintSaleCount);
                break;
            case IndexHint2Sale:
                int hintSaleCount2 = int.Parse(RewardCountTextList[target]);
                AppFacade.Instance.GetDataManager().SkillData.AddSpecificHintHalfTime(0, hintSaleCount2);
                break;
        }

        //转回去
        int targetPos = target == 0 ? 8 : target;
        int target_angle = targetPos * 45 - 360;
        //设置干扰，让转盘取到不同的位置
        float intrigue = -10 + (UnityEngine.Random.value > 0.5 ? 22.5f : -22.5f);
        if (Mathf.Abs(target_angle) < 120)
        {
            target_angle -= 360;
        }

        float current_angle = RotationView.eulerAngles.z;
        // The wheel first reaches target + overshoot; the overshoot is then zeroed, so a second
        // pass settles on the target. Speed eases toward distance / 3 + 15, capped at MaxSpeed.
        // eulerAngles gives 0–360 and the target is negative, so the angle keeps falling and the
        // wheel keeps turning clockwise.
        while (intrigue != 0 || current_angle != target_angle + intrigue)
        {
            speed = Mathf.MoveTowards(speed, Mathf.Min(MaxSpeed, Mathf.Abs(current_angle - intrigue - target_angle) / 3 + 15), Time.deltaTime * 3 * (Mathf.Abs(speed) + 5));
            current_angle = Mathf.MoveTowards(current_angle, target_angle + intrigue, speed * Time.deltaTime);
            RotationView.transform.eulerAngles = Vector3.forward * current_angle;
            if (current_angle == target_angle + intrigue)
            {
                intrigue = 0;
            }
            yield return 0;
        }

        Sound.instance.Play(Sound.Others.WheelStop);
        // The award for the picked segment is revealed, and the close button and Close are enabled
        // only now.
        Mask.SetActive(true);
        LightEffect.SetActive(true);
        Awards[target].SetActive(true);
        BtnClose.gameObject.SetActive(true);
        canClose = true;
        canClickClose = true;
    }
}
