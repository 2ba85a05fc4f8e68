/*
 * Labels one reward icon with its title prefix followed by the count. Passing fitSize restyles the
 * label and requires a ContentSizeFitter on it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftItem : MonoBehaviour
{

    public Text giftNum;

    public string gifttittle;
    public void SetText(string number, bool fitSize = false)
    {

        giftNum.text = string.Format("{0}{1}", gifttittle, number);

        if (fitSize)
        {
            this.giftNum.transform.localScale = new Vector3(1, 1, 1);
            this.giftNum.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            this.giftNum.fontSize = 50;
        }
    }
}
