/*
 * Adds best and popular badges to the base shop item and tags purchases with the normal pay type.
 */
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ShopRemoveAdItem : ShopBaseItem
{
    public GameObject BestGameObject;
    public GameObject PopularGameObject;

    protected override void Initialize()
    {
        base.Initialize();
        // If either badge object is unassigned, neither badge is changed.
        if(BestGameObject == null || PopularGameObject == null)
        {
            return;
        }
        // Best takes precedence: an item flagged both best and popular shows only the best badge.
        if (iapItem.isBestIap.Equals("1"))
        {
            BestGameObject.SetActive(true);
            PopularGameObject.SetActive(false);
        }
        else if(iapItem.isPopularIap.Equals("1"))
        {
            BestGameObject.SetActive(false);
            PopularGameObject.SetActive(true);
        }
        else
        {
            BestGameObject.SetActive(false);
            PopularGameObject.SetActive(false);
        }
    }

    protected override void InitilizeSource()
    {
        iapItem.payType = PayType.normal;
    }


}
