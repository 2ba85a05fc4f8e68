/*
 * The quest-completion banner, Toast's sibling: ShowMessage shows the notice with the icon of the
 * finished item's type (Resources "Notice/<itemType>") and an extra line, then hides after
 * showSeconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notice : MonoBehaviour
{
    public static Notice instance;

    [SerializeField] private RectTransform banner;
    [SerializeField] private Text noticeText;
    [SerializeField] private Text extraText;
    [SerializeField] private Image itemIcon;
    [SerializeField] private float showSeconds = 2f;
    [SerializeField] private float highY = 500f;
    [SerializeField] private float middleY = 0f;
    [SerializeField] private float lowY = -500f;

    void Awake()
    {
        instance = this;
        banner.gameObject.SetActive(false);
    }

    public void ShowMessage(string notice, string itemType, string extra, ToastPositionEnum position)
    {
        StopAllCoroutines();
        noticeText.text = notice;
        extraText.text = extra;
        itemIcon.sprite = Resources.Load<Sprite>("Notice/" + itemType);
        banner.anchoredPosition = new Vector2(0, Toast.PositionY(position, highY, middleY, lowY));
        banner.gameObject.SetActive(true);
        StartCoroutine(Toast.HideAfter(banner.gameObject, showSeconds));
    }
}
