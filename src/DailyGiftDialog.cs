/*
 * Shows a daily reward as one row of icons in a single container and closes itself two seconds
 * after Start. ShowGift builds an icon for each positive reward field, parents all of them to
 * GiftContainer, picks a scale and background from the icon count and shows the dialog. Close
 * opens the wheel dialog or the multi-hint guide when flagged, otherwise runs AfterClose directly,
 * and then invokes closeAction. ShowGift has to set ui_controller before Close, since AfterClose
 * uses it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class
    DailyGiftDialog : Dialog
{
    [Header("DailyGiftDialog数据")]
    public GameObject IconNumPrefab;
    public GameObject IconSalePrefab;
    public Sprite GiftCoins;
    public Sprite GiftWheel;
    public Sprite GiftHint1;
    public Sprite GiftHint2;
    public Sprite GiftHint3;
    public GameObject GiftContainer;
    public GameObject giftBgOne;
    public GameObject giftBgTwo;
    
    private bool needShowWheel;
    protected bool needShowHint3Ani;
    private DailySignController ui_controller;
    [SerializeField]
    private Text earnText;
    private string dayindex;
    protected System.Action closeAction;
    
    protected override void Start()
    {
        base.Start();
        // The timer starts in Start rather than in ShowGift, so the two seconds count from when
        // Unity first starts this component, and there is no entrance animation before it.
        StartCoroutine(AutoClose(2.0f));
    }

    private IEnumerator AutoClose(float delay)
    {
        yield return new WaitForSeconds(delay);
        Close();
    }
    
    public override void ReActive()
    {
    }

    public override void Close()
    {
        base.Close();
        if (needShowWheel)
        {
           DialogController.instance.ShowDialog(DialogType.DailyGiftWheel, null);
           // AfterClose is attached to the dialog reported as current after ShowDialog, so the
           // controller refresh waits until that follow-up dialog closes.
           DialogController.instance.current.onDialogClosed += AfterClose;
        }
        else if (needShowHint3Ani)
        {
            DialogController.instance.ShowDialog(DialogType.MultiHintGuideDialog, null);
            DialogController.instance.current.onDialogClosed += AfterClose;
        }
        else
        {
            AfterClose(this);
        }

        // closeAction fires in every branch, before any follow-up dialog has closed.
        if (closeAction != null)
        {
            closeAction();    
        }
    }

    private void AfterClose(Dialog dlg)
    {
        ui_controller.UpdateItemState();
        AppFacade.Instance.GetDataManager().sliderData.DailySignGiftClose();
    }
    
    public virtual void ShowGift(DailySignController controller, UserConfigDailyGiftItem configItem, string dayindex, System.Action closeAction = null)
    {
        this.dayindex = dayindex;
        this.closeAction = closeAction;
        if (earnText)
        {
            earnText.text = string.Format(Language.Get("Day28_Show_Gift"), dayindex);
        }
        ui_controller = controller;
        
        // Order is fixed: coins, wheel spins, hint counts, then sale durations; zero or negative
        // values make no icon.
        List<GameObject> configs = new List<GameObject>();
        //金币
        if (configItem.Coins > 0)
        {
            GameObject newItem = Instantiate(IconNumPrefab);
            newItem.GetComponent<DailySignChildGift>().SetIcon(GiftCoins);
            newItem.GetComponent<DailySignChildGift>().SetCount(configItem.Coins);
            configs.Add(newItem);
        }

        if (configItem.WheelTimes > 0)
        {
            GameObject newItem = Instantiate(IconNumPrefab);
            newItem.GetComponent<DailySignChildGift>().SetIcon(GiftWheel);
            newItem.GetComponent<DailySignChildGift>().SetCount(configItem.WheelTimes);
            configs.Add(newItem);
            // Once set, Close routes through the wheel dialog.
            needShowWheel = true;
        }

        if (configItem.Hint1Count > 0)
        {
            GameObject newItem = Instantiate(IconNumPrefab);
            newItem.GetComponent<DailySignChildGift>().SetIcon(GiftHint1);
            newItem.GetComponent<DailySignChildGift>().SetCount(configItem.Hint1Count);
            configs.Add(newItem);
        }
        if (configItem.Hint2Count > 0)
        {
            GameObject newItem = Instantiate(IconNumPrefab);
            newItem.GetComponent<DailySignChildGift>().SetIcon(GiftHint2);
            newItem.GetComponent<DailySignChildGift>().SetCount(configItem.Hint2Count);
            configs.Add(newItem);
        }
        if (configItem.Hint3Count > 0)
        {
            GameObject newItem = Instantiate(IconNumPrefab);
            newItem.GetComponent<DailySignChildGift>().SetIcon(GiftHint3);
            newItem.GetComponent<DailySignChildGift>().SetCount(configItem.Hint3Count);
            configs.Add(newItem);
        }
        if (configItem.Hint1SaleDuration > 0)
        {
            // Sale durations use IconSalePrefab with the matching hint sprite, and the duration is
            // shown through SetCount.
            GameObject newItem = Instantiate(IconSalePrefab);
            newItem.GetComponent<DailySignChildGift>().SetIcon(GiftHint1);
            newItem.GetComponent<DailySignChildGift>().SetCount(configItem.Hint1SaleDuration);
            configs.Add(newItem);
        }
        if (configItem.Hint2SaleDuration > 0)
        {
            GameObject newItem = Instantiate(IconSalePrefab);
            newItem.GetComponent<DailySignChildGift>().SetIcon(GiftHint2);
            newItem.GetComponent<DailySignChildGift>().SetCount(configItem.Hint2SaleDuration);
            configs.Add(newItem);
        }
        if (configItem.Hint3SaleDuration > 0)
        {
            GameObject newItem = Instantiate(IconSalePrefab);
            newItem.GetComponent<DailySignChildGift>().SetIcon(GiftHint3);
            newItem.GetComponent<DailySignChildGift>().SetCount(configItem.Hint3SaleDuration);
            configs.Add(newItem);
        }

        // A lone icon is drawn larger: one icon gets 1.4, two or more get 1. Zero icons also pick
        // 1.4, but there is nothing to scale.
        float scale = configs.Count > 1 ? 1f : 1.4f;
        foreach (var item in configs)
        {
            // Every icon goes into GiftContainer and none are dropped, unlike the two-slot
            // layouts; passing false keeps each icon's local transform relative to the container.
            item.GetComponent<Transform>().SetParent(GiftContainer.GetComponent<Transform>(), false);
            item.GetComponent<Transform>().SetLocalScaleX(scale);
            item.GetComponent<Transform>().SetLocalScaleY(scale);
        }
        
        // Exactly one icon shows giftBgOne; any other count, zero included, shows giftBgTwo. The
        // null checks allow either background to be left unassigned.
        if (configs.Count == 1)
        {
            if (giftBgOne != null)
            {
                giftBgOne.SetActive(true);
            }

            if (giftBgTwo != null)
            {
                giftBgTwo.SetActive(false);
            }
        }
        else
        {
            if (giftBgOne != null)
            {
                giftBgOne.SetActive(false);
            }

            if (giftBgTwo != null)
            {
                giftBgTwo.SetActive(true);
            }
        }
        
        DialogController.instance.ShowDialog(this, DialogShow.STACK);
    }
}
