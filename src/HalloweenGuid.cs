/*
 * Highlights a Halloween event item for new players. The mask goes up at once, and 1.2 s later the
 * item gets its own Canvas and raycaster. Then it starts the guide of whichever
 * OnLineHalloweenItem or DailyItem the item carries.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Halloween新手引导，在创建的时候调用
/// </summary>
public class HalloweenGuid : MonoBehaviour
{


    public GameObject mask;

    public void StartHalloweenGuid(GameObject halloweenItem)
    {
        mask.SetActive(true);
        StartCoroutine(StartGuid(halloweenItem));
    }

    IEnumerator StartGuid(GameObject halloweenItem)
    {
        yield return new WaitForSeconds(1.2f);
        // Override sorting at order 100 on the UI layer lifts the item above the mask, and the
        // added raycaster keeps it clickable.
        Canvas canvas = halloweenItem.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "UI";
        canvas.sortingOrder = 100;
        halloweenItem.AddComponent<GraphicRaycaster>();
        OnLineHalloweenItem onlinehalloween = halloweenItem.GetComponent<OnLineHalloweenItem>();

        if (onlinehalloween)
        {
            onlinehalloween.StartGuid();
        }
        DailyItem daliyItem = halloweenItem.GetComponent<DailyItem>();
        if (daliyItem)
        {
            daliyItem.StartGuid();
        }

    }



}
