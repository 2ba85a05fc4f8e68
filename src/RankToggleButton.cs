/*
 * Swaps which of two labels is visible when the Toggle changes, reading isOn from the component
 * rather than from the argument. Only switching on plays the click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankToggleButton : MonoBehaviour
{
    //绿画面和蓝画面的text

    public Text[] texts;

    public void ValueChanged(bool ison)
    {
        if (GetComponent<Toggle>().isOn)
        {
            texts[0].gameObject.SetActive(true);
            texts[1].gameObject.SetActive(false);
            Sound.instance.PlayButton(Sound.Button.Default);
        }
        else
        {
            texts[1].gameObject.SetActive(true);
            texts[0].gameObject.SetActive(false);
        }
    }
}
