/*
 * Exposes the event's map button to the guide: it lifts the button's canvas above the guide
 * overlay and returns its screen position, then drops the canvas back once the button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 核糖体节日活动引导
/// </summary>
public class MapButterflyGuide : MonoBehaviour
{
    public Canvas GuideCanvas;


    void Start()
    {

    }

    //对提示界面的canvas位置有要求，当处于引导状态时需要升级sorting Order layer
    public Vector3 ClickEventGuide()
    {
        GuideCanvas.overrideSorting = true;
        return Camera.main.WorldToScreenPoint(transform.position);
    }

    //点击后，取消 overrideSorting
    public void EventGuideClicked()
    {
        GuideCanvas.overrideSorting = false;
    }

    public void ClickButterflyButterfly()
    {
        GuideCanvas.overrideSorting = true;
    }

}
