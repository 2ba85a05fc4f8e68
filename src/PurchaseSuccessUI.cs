/*
 * Shows the result of a completed purchase: the good's coin amount and any free-hint bundles,
 * which fade in one after another. SetGood fills the view from GD.GetItemData and relies on the
 * text and item groups found in Awake. After 0.8 seconds, a click on the mask flies coins from the
 * coin text, refreshes items and closes the dialog. Close then runs any callback set through
 * SetCallback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseSuccessUI : Dialog
{
    Text coinText;
    CanvasGroup[] itemGroups;
    Action callback;

    protected override void Awake()
    {
        base.Awake();

        coinText = GD.Seek<Text>(this, "CoinText");

        Transform itemRoot = GD.Seek<Transform>(this, "ItemRoot");
        // There is one group per child of ItemRoot, looked up by the names Item1, Item2 and so on.
        // All groups start hidden until SetGood shows the ones the good contains.
        itemGroups = new CanvasGroup[itemRoot.childCount];
        for (int i = 0; i < itemGroups.Length; i++)
        {
            itemGroups[i] = GD.Seek<CanvasGroup>(itemRoot, "Item" + (i + 1));
            itemGroups[i].gameObject.SetActive(false);
        }
    }

    protected override void Start()
    {
        base.Start();

        GDAudio.PlaySound("Word Garden_reward");
        StartCoroutine(EnableMask());
    }

    IEnumerator EnableMask()
    {
        // The mask only gets its click handler after 0.8 seconds, so a tap before then does not
        // close the dialog.
        yield return new WaitForSeconds(0.8f);

        Button mask = GD.Seek<Button>(this, "Mask");
        GDExtension.SetClick(mask, () =>
        {
            // Disabling the button stops a second click from repeating the coin flight and the
            // close.
            mask.interactable = false;
            GD.RefreshItemEvent(false);
            MonoSingleton<StaticUI>.Instance.CoinsFly(coinText.rectTransform.position, 0);
            Close();
        });
    }

    public override void Close()
    {
        base.Close();

        if (callback != null)
        {
            callback();
        }
    }

    public void SetGood(int goodId)
    {
        IAPData data = GD.GetItemData(goodId);
        // N0 adds group separators, for example 12000 shows as x12,000 in an English culture.
        coinText.text = "x" + data.gold.ToString("N0");

        bool hasAdd = false;
        for (int i = 0; i < itemGroups.Length; i++)
        {
            int itemId = 0;

            // Group indexes 0, 1 and 2 map to free hints 1, 2 and 3.
            switch (i)
            {
                case 0:
                    itemId = GameConst.Item.FREE_HINT1;
                    break;
                case 1:
                    itemId = GameConst.Item.FREE_HINT2;
                    break;
                case 2:
                    itemId = GameConst.Item.FREE_HINT3;
                    break;
            }

            int count = 0;
            if (data.items.TryGetValue(itemId, out count))
            {
                hasAdd = true;
                itemGroups[i].gameObject.SetActive(true);
                itemGroups[i].GetComponentInChildren<Text>().text = count.ToString();
                // Shown groups start fully transparent and are faded in by RunAnim.
                itemGroups[i].alpha = 0;
            }
        }

        if (hasAdd)
        {
            StartCoroutine(RunAnim());
        }
        else
        {
            Transform node = GD.Seek<Transform>(this, "Node");
            Vector3 postion = node.localPosition;
            node.localPosition = new Vector3(postion.x, -10, postion.z);
        }
    }

    public void SetCallback(Action callback)
    {
        this.callback = callback;
    }

    IEnumerator RunAnim()
    {
        // After 0.2 seconds each visible group starts its own fade, each one 0.1 seconds after the
        // last. With three groups, fades begin at 0.2, 0.3 and 0.4 seconds.
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < itemGroups.Length; i++)
        {
            if (itemGroups[i].gameObject.activeSelf)
            {
                StartCoroutine(RunShowGroup(itemGroups[i]));
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    IEnumerator RunShowGroup(CanvasGroup group)
    {
        // The fade takes ten steps of 0.1 alpha, 0.02 seconds apart, so it lasts about 0.2
        // seconds. The last line sets alpha to exactly 1.
        for (int i = 1; i <= 10; i++)
        {
            group.alpha = i / 10f;
            yield return new WaitForSeconds(0.02f);
        }

        group.alpha = 1;
    }
}
