/*
 * Fills a hint-sale tile with its discount and duration; either label may be left unassigned.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopHintSaleItem : MonoBehaviour
{
    public Text discountText;
    public Text durationText;

    void Start()
    {
    }

    void Update()
    {
    }

    public void SetDisplayInfo(HintProductSale hintSale)
    {
        if (discountText != null)
        {
            discountText.text = string.Format("{0:P0}", hintSale.discount);
        }
        if (durationText != null)
        {
            // Minutes become hours with at most one decimal: 90 gives "1.5", 120 gives "2" and 30
            // gives ".5".
            durationText.text = string.Format("{0:#.#}", hintSale.minutes/60f);
        }
    }


}
