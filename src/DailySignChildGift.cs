/*
 * Reward slot whose caller toggles its visibility and sets its picture and quantity.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailySignChildGift : MonoBehaviour
{
    public Image IconImage;
    public Text countText;

    public void SetActive (bool bActive)
    {
        gameObject.SetActive(bActive);
    }

    public void SetCount (int count)
    {
        // Concatenating with an empty string turns count into its text, so 5 shows "5".
        countText.SetText(string.Empty + count);
    }

    public void SetIcon (Sprite icon)
    {
        IconImage.sprite = icon;
    }
}
