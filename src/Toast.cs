/*
 * A short message over the game: ShowMessage puts the text at the chosen height with the given
 * font size and hides it again after the given seconds; a new message replaces the one showing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
    public static Toast instance;

    [SerializeField] private Text messageText;
    [SerializeField] private float highY = 500f;
    [SerializeField] private float middleY = 0f;
    [SerializeField] private float lowY = -500f;

    void Awake()
    {
        instance = this;
        messageText.gameObject.SetActive(false);
    }

    public void ShowMessage(string msg, float seconds = 1.5f, ToastPositionEnum position = ToastPositionEnum.low, int scale = 35)
    {
        StopAllCoroutines();
        messageText.text = msg;
        messageText.fontSize = scale;
        messageText.rectTransform.anchoredPosition = new Vector2(0, PositionY(position, highY, middleY, lowY));
        messageText.gameObject.SetActive(true);
        StartCoroutine(HideAfter(messageText.gameObject, seconds));
    }

    internal static float PositionY(ToastPositionEnum position, float high, float middle, float low)
    {
        return position == ToastPositionEnum.high ? high : position == ToastPositionEnum.middle ? middle : low;
    }

    internal static IEnumerator HideAfter(GameObject shown, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        shown.SetActive(false);
    }
}
