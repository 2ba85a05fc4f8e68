/*
 * Sale dialog built on Dialog's start-up; its buy handler plays the default button sound and does
 * nothing else.
 */
using DG.Tweening;
using UnityEngine;
using BaseFramework;
using UnityEngine.UI;

#region 

public class LevelOnSaleDialog : Dialog
{
    public int iapIndex;

    public Text textPrice;


    protected override void Start()
    {
        base.Start();
    }

    void OnDestroy()
    {
    }

    public void OnBuyProduct()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
    }

    private void OnPurchaseSuccessful(EventInfo info)
    {
    }
}

#endregion
