/*
 * Leads a player from the map into the seasonal event. StartGuideEventClick arms the guide and
 * plays the show animation. Once the unlock is confirmed, the mask appears and the hand points at
 * the event button after 1 s. EventClicked acts once per arming: it hides the hand and, 1 s later,
 * points it at the slider button, or ends the guide if there is none.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using DG.Tweening;

//解锁核糖体节日，并且关联其他的按钮点击
//调用点：1，mapPath的 OnClick ,判断是否解锁

public class MaptoButterflyGuide : MonoBehaviour
{

    public MapButterflyGuide eventGuide;
    public GameObject Mask;
    public GameObject Hand;
    public GameObject DailyLightGameObject;
    [SerializeField]
    Animator showAnimator;

    bool inGuide;

    void Start()
    {
      
    }

    //点击解锁核糖体节日按钮 除OK以外不响应 转到提示界面
    public void PlayerClickUnlockButterflyLevelsOK()
    {
        DailyLightGameObject.SetActive(false);
        Mask.SetActive(true);
        // The event button's screen point is turned back into a world point for the hand, and its
        // local z is then set to 0.
        Vector2 handPositiontoWorld = (Vector2)eventGuide.ClickEventGuide();
        Hand.transform.position = Camera.main.ScreenToWorldPoint(handPositiontoWorld);
        Hand.transform.SetLocalZ(0);
        StartCoroutine(HandActive());
    }  

    public void StartGuideEventClick()
    {
        inGuide = true;
        DailyLightGameObject.SetActive(true);
        showAnimator.SetTrigger("show");

    }

    IEnumerator HandActive()
    {
        yield return new WaitForSeconds(1f);
        Hand.SetActive(true);
    }

    //点击进入活动界面后，转到移动端的引导
    public void EventClicked()
    {
        if (inGuide)
        {
            inGuide = false;
            Hand.SetActive(false);
            eventGuide.EventGuideClicked();
            StartCoroutine(StartClickGuide());
        }

    }

    IEnumerator StartClickGuide()
    {
        yield return new WaitForSeconds(1f);
        MapSliderButterflyGuid sliderButterfly = GameObject.FindObjectOfType<MapSliderButterflyGuid>();
        if (sliderButterfly)
        {
            Vector3 screenPos = sliderButterfly.StartGuide();
            Hand.transform.position = Camera.main.ScreenToWorldPoint(screenPos);
            Hand.transform.SetLocalZ(0);
            Vector3 originPosition = Hand.transform.localPosition;
            // The hand starts 100 right and 50 down from the button, and slides onto it over 0.5 s
            // after another 1 s wait.
            Hand.transform.localPosition = originPosition + new Vector3(100, -50, 0);
            yield return new WaitForSeconds(1f);
            Hand.SetActive(true);
            Hand.transform.DOLocalMove(originPosition, 0.5f);
        }
        else
        {
            ExitGuide();
        }
    }

    void ExitGuide()
    {
        Mask.SetActive(false);
        Hand.SetActive(false);
    }


}
