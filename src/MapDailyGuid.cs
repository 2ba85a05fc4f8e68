/*
 * First-time guide for the daily feature. After two seconds it lights the event window's red dot,
 * and after two more it shows its panel. Closing it records the guide as seen and clears the
 * global guide flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
public class MapDailyGuid : MonoBehaviour
{
    public EventWindow Event;
    public GameObject panel;

    void Start ()
    {
        StartCoroutine(CloseEvent());
	}

    IEnumerator CloseEvent()
    {
        yield return new WaitForSeconds(2);
        Event.RedDot.SetActive(true);
        yield return new WaitForSeconds(2);
        panel.SetActive(true);
    }


    public void MapDailyGuidClose()
    {
        AppFacade.Instance.GetDataManager().PlayerData.MapDailyGuidIsShowed =true;
        this.gameObject.SetActive(false);
        MonoSingleton<StaticUI>.Instance.isUserGuideShowing = false;
    }
}
