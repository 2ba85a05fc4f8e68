/*
 * Prepares the event button for the guide. Normally a click runs ClickGo on the activity item.
 * StartGuide lifts the canvas, rebinds the click to enter the event map, and returns the button's
 * screen point for the hand.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// sliderButterflyGuid 引导类
/// </summary>
public class MapSliderButterflyGuid : MonoBehaviour
{

    public Canvas selfCanvas;
    public Button button;
    public OnLineActivityItem onLineActivityItem;

    void Start()
    {
        button.onClick.AddListener(() =>
        {
            onLineActivityItem.ClickGo();
        });
    }

    //获取到屏幕位置，让引导手指进行出现的正好出现再按钮之上
    public Vector3 StartGuide()
    {
        selfCanvas.overrideSorting = true;
        ReTargetButton();
        return Camera.main.WorldToScreenPoint(transform.position);

    }

    //对button的点击事件进行从新绑定
    void ReTargetButton()
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            ButterflyMapNewController.EnterMap();
        });
    }
}
