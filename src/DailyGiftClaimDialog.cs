/*
 * Shows a daily sign-in reward as up to two icons, plays a short entrance animation and closes
 * itself about two seconds later. ShowGift builds one icon per positive reward field of the config
 * item, places one or two of them, shows the dialog and starts ShowGiftAni, which ends by waiting
 * on AutoClose. Close then opens the wheel dialog or the multi-hint guide and defers AfterClose
 * until that dialog closes, or runs AfterClose at once, and in every case invokes the stored
 * closeAction. AfterClose uses ui_controller, so ShowGift must run before Close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class
    DailyGiftClaimDialog : Dialog
{
    [Header("DailyGiftDialog数据")] public GameObject IconNumPrefab;
    public GameObject IconSalePrefab;
    public Sprite GiftCoins;
    public Sprite GiftWheel;
    public Sprite GiftHint1;
    public Sprite GiftHint2;
    public Sprite GiftHint3;
    
    public GameObject giftBgOne;
    public GameObject giftBgTwo;
    public GameObject GiftContainerOne;
    public GameObject GiftContainerTwo1;
    public GameObject GiftContainerTwo2;
    
    /// <summary>
    /// Set by ShowGift when the item grants wheel spins; it makes Close open the wheel dialog
    /// before AfterClose runs, and nothing in this class clears it again.
    /// </summary>
    private bool needShowWheel;
    /// <summary>
    /// Checked in Close only when needShowWheel is false; no code in this class sets it.
    /// </summary>
    protected bool needShowHint3Ani;
    /// <summary>
    /// Assigned in ShowGift and refreshed by AfterClose, so it is null until ShowGift has run.
    /// </summary>
    private DailySignController ui_controller;
    [SerializeField]
    private Text earnText;
    private string dayindex;
    protected System.Action closeAction;

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Started only through ShowGiftAni, so the dialog closes about 2.06 seconds after ShowGift:
    /// the 0.06 second intro wait plus this 2.0 second delay.
    /// </summary>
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
           // AfterClose is attached to whatever dialog DialogController reports as current right
           // after ShowDialog, so the controller refresh waits until the wheel or guide dialog
           // closes rather than running now.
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

        // closeAction runs at once in all three branches, even while a follow-up dialog is still
        // open and AfterClose has not run yet.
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
    
    /// <summary>
    /// This uses the same two-slot layout rules as GiftShowDialog. Zero gifts shows no icon,
    /// and only the first two icons are kept when there are more.
    /// </summary>
    public virtual void ShowGift(DailySignController controller, UserConfigDailyGiftItem configItem, string dayindex, System.Action closeAction = null)
    {
        this.dayindex = dayindex;
        this.closeAction = closeAction;
        if (earnText)
        {
            // Unity's bool check on earnText skips the label when it is unassigned or destroyed;
            // dayindex fills the localized format string.
            earnText.text = string.Format(Language.Get("Day28_Show_Gift"), dayindex);
        }
        ui_controller = controller;
        
        // Icons are built in a fixed order: coins, wheel spins, the three hint counts, then the
        // three sale durations, and only positive values make an icon. Example: Coins 100 and
        // Hint2Count 3 give the list [coins, hint2].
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
            // Sale durations use IconSalePrefab but reuse the hint sprites, and the duration value
            // goes through SetCount.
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

        // Both backgrounds start hidden; ShowGiftAni later scales in the one that matches the
        // final icon count.
        if (giftBgOne != null)
        {
            giftBgOne.SetActive(false);
        }

        if (giftBgTwo != null)
        {
            giftBgTwo.SetActive(false);
        }

        if (configs.Count == 1)
        {
            // Passing false to SetParent keeps the icon's local position, rotation and scale, so
            // it is laid out relative to the container instead of where it was created.
            configs[0].GetComponent<Transform>().SetParent(GiftContainerOne.GetComponent<Transform>(), false);
        }
        else if (configs.Count >= 2)
        {
            configs[0].GetComponent<Transform>().SetParent(GiftContainerTwo1.GetComponent<Transform>(), false);
            configs[1].GetComponent<Transform>().SetParent(GiftContainerTwo2.GetComponent<Transform>(), false);
            // Icons beyond the first two are destroyed and removed from the list, so the count
            // passed to ShowGiftAni is at most 2. Example: five icons leave two, and giftBgTwo is
            // chosen.
            for (int i = configs.Count - 1; i >= 2; i--)
            {
                Destroy(configs[i]);
                configs.RemoveAt(i);
            }
        }
        
        DialogController.instance.ShowDialog(this, DialogShow.STACK);
        StartCoroutine(ShowGiftAni(configs.Count));
    }

    IEnumerator ShowGiftAni(int giftCount)
    {
        // A count of 0 matches neither branch, so no background appears. The DOScale tween runs on
        // its own while the coroutine continues.
        if (giftCount == 1 && giftBgOne != null)
        {
            giftBgOne.transform.localScale = Vector3.zero;
            giftBgOne.SetActive(true);
            giftBgOne.transform.DOScale(Vector3.one, 0.2f);
        }
        else if (giftCount == 2 && giftBgTwo != null)
        {
            giftBgTwo.transform.localScale = Vector3.zero;
            giftBgTwo.SetActive(true);
            giftBgTwo.transform.DOScale(Vector3.one, 0.2f);
        }
        // This 0.06 second wait ends while the 0.2 second background tween is still running.
        yield return new WaitForSeconds(0.06f);
        //为了解决star item动画不显示的问题，重置gift container
        GiftContainerOne.SetActive(false);
        GiftContainerOne.SetActive(true);
        GiftContainerTwo1.SetActive(false);
        GiftContainerTwo1.SetActive(true);
        GiftContainerTwo2.SetActive(false);
        GiftContainerTwo2.SetActive(true);
        // Yielding AutoClose nests it in this coroutine, so Close follows 2 seconds after the
        // container reset.
        yield return AutoClose(2.0f);
    }
}
