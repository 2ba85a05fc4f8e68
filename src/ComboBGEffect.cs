/*
 * Runs three stacked combo background layers. Each layer grows in from a larger, hidden state as
 * the correct-answer streak rises, and shrinks back out when the streak ends. Start fits the
 * layers to the screen's aspect ratio, keeps the fitted scale as the resting scale, and hides all
 * three at 1.2 times that scale. Showing a layer tweens it to the resting scale over 0.8 seconds;
 * hiding tweens it back up and then deactivates it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ComboBGEffect : MonoBehaviour
{
    public Transform BG_Combo;
    public Transform BG_Combo_mid;
    public Transform BG_Combo_max;

    private float bannerHeight;       //Banner高度

    //适配，16：9为基准，如果比例高于16：9，则不需要缩放，如果比例小于16：9，则需要适当的缩放
    private float baseScreenScale = 1.77f;

    private Vector3 originLocalScale = Vector3.one;

    void Start()
    {
        AdManager adManager = AppFacade.Instance.GetAdManager();
        bannerHeight = adManager.GetBannerHeight();

        float screenScale = (float)Screen.height / (float)Screen.width;
        if (screenScale < baseScreenScale)
        {
            // When the screen is wider than 16:9, X widens as the ratio drops. A 4:3 screen (ratio
            // 1.333) gives (-0.96+2.28)*1.5 ≈ 1.98, while a ratio of 1.77 gives about 1.51.
            BG_Combo.SetLocalScaleX((-0.72f * screenScale + 2.28f) * 1.5f);
            BG_Combo_mid.SetLocalScaleX((-0.72f * screenScale + 2.28f) * 1.5f);
            BG_Combo_max.SetLocalScaleX((-0.72f * screenScale + 2.28f) * 1.5f);
            BG_Combo.SetLocalScaleY(1.5f);
            BG_Combo_mid.SetLocalScaleY(1.5f);
            BG_Combo_max.SetLocalScaleY(1.5f);
        }
        else
        {
            // Taller screens stretch Y instead: a ratio of 2.0 gives 0.565*2*1.5 = 1.695, and 1.77
            // gives about 1.5, which meets the other branch.
            BG_Combo.SetLocalScaleY(0.565f * screenScale * 1.5f);
            BG_Combo_mid.SetLocalScaleY(0.565f * screenScale * 1.5f);
            BG_Combo_max.SetLocalScaleY(0.565f * screenScale * 1.5f);
            BG_Combo.SetLocalScaleX(1.5f);
            BG_Combo_mid.SetLocalScaleX(1.5f);
            BG_Combo_max.SetLocalScaleX(1.5f);
        }

        // All three layers share BG_Combo's fitted scale as their resting scale.
        originLocalScale = BG_Combo.localScale;
        BG_Combo_max.localScale = originLocalScale * 1.2f;
        BG_Combo_mid.localScale = originLocalScale * 1.2f;
        BG_Combo.localScale = originLocalScale * 1.2f;

        // Removed in OnDestroy.
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.InitNewLevel, OnInitNewLevel);

        BG_Combo.gameObject.SetActive(false);
        BG_Combo_mid.gameObject.SetActive(false);
        BG_Combo_max.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.InitNewLevel, OnInitNewLevel);
    }

    /// <summary>
    /// 显示Combo背景特效
    /// </summary>
    /// <param name="isShow">背景是否显示</param>
    /// <param name="correctTimes">答对的次数</param>
    public void ShowComboBGEffect(bool isShow, int correctTimes)
    {
        if (isShow)
        {
            // More than 5 correct answers shows the high layer, 4–5 shows the mid layer, and fewer
            // shows the base layer.
            if (correctTimes > 5)
            {
                StartCoroutine(ChangeToHighCombo());
            }
            else if (correctTimes > 3)
            {
                StartCoroutine(ChangeToMidCombo());
            }
            else
            {
                BG_Combo.gameObject.SetActive(true);
                BG_Combo.DOScale(originLocalScale, 0.8f);
            }
        }
        else
        {
            // All three layers are tweened out whatever their state, and each one is deactivated
            // only when its own tween completes.
            BG_Combo.DOScale(originLocalScale * 1.2f, 0.8f).OnComplete(() =>
            {
                BG_Combo.gameObject.SetActive(false);
            });
            BG_Combo_mid.DOScale(originLocalScale * 1.2f, 0.8f).OnComplete(() =>
            {
                BG_Combo_mid.gameObject.SetActive(false);
            });
            BG_Combo_max.DOScale(originLocalScale * 1.2f, 0.8f).OnComplete(() =>
            {
                BG_Combo_max.gameObject.SetActive(false);
            });
        }
    }

    private void OnInitNewLevel()
    {
        // Snaps back with no tween, so the new level starts with every layer hidden.
        BG_Combo.localScale = originLocalScale * 1.2f;
        BG_Combo_mid.localScale = originLocalScale * 1.2f;
        BG_Combo_max.localScale = originLocalScale * 1.2f;

        BG_Combo.gameObject.SetActive(false);
        BG_Combo_mid.gameObject.SetActive(false);
        BG_Combo_max.gameObject.SetActive(false);
    }

    IEnumerator ChangeToHighCombo()
    {
        BG_Combo_max.gameObject.SetActive(true);
        BG_Combo_max.DOScale(originLocalScale, 0.8f);
        // Waits until the new layer has finished scaling in before the mid layer starts shrinking
        // out.
        yield return new WaitForSeconds(0.8f);
        BG_Combo_mid.DOScale(originLocalScale * 1.2f, 0.8f).OnComplete(() =>
        {
            BG_Combo_mid.gameObject.SetActive(false);
        });
    }

    IEnumerator ChangeToMidCombo()
    {
        BG_Combo_mid.gameObject.SetActive(true);
        BG_Combo_mid.DOScale(originLocalScale, 0.8f);
        yield return new WaitForSeconds(0.8f);
        BG_Combo.DOScale(originLocalScale * 1.2f, 0.8f).OnComplete(() =>
        {
            BG_Combo.gameObject.SetActive(false);
        });
    }
}
