/*
 * Hint-3 unlock variant of the daily gift dialog. ShowGift stores the close callback on the
 * inherited field, sets needShowHint3Ani, and runs the base ShowGift without passing the callback.
 * It then starts the lock animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Hint3UnlockDialog : DailyGiftDialog
{
    [Header("Hint3解锁动画")]
    public Animator ani;
    public ParticleSystem Particle;
    public Image Lock;
    /// <summary>
    /// 重载ShowGift()方法，实现一个展示奖励动画，播放动画结束后再展示具体奖励的逻辑
    /// </summary>
    /// <param name="controller">父节点，DailySignController</param>
    /// <param name="configItem">奖励数据</param>
    /// <param name="dayindex">日期字符串</param>
    public override void ShowGift(DailySignController controller, UserConfigDailyGiftItem configItem, string dayindex, System.Action closeAction = null)
	{
        this.closeAction = closeAction;
        needShowHint3Ani = true;
        base.ShowGift(controller, configItem, dayindex);
        StartCoroutine(StartAni());
    }

    IEnumerator StartAni()
	{
        // After half a second, the Animator's IsPlay bool is set and the particles start playing.
        yield return new WaitForSeconds(0.5f);
        ani.SetBool("IsPlay", true);
        Particle.Play();
    }
}
