/*
 * Plays the butterfly unlock hint and its closing animation. Start saves ButterflyEnterBtnClicked
 * and NewButterflyGuideShow as true through UPlayerPrefs; the first is saved by the property
 * setter, which persists every assignment. okClick starts a timed coroutine. It shrinks the
 * description, flies a particle along the path to the target and raises the unlock event, then
 * shows the hand and asks for the banner.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EventUtil;
public class ButterflyUnlockGuide : MonoBehaviour
{
    private const string Key_ButterflyEnterBtnClicked = "ButterflyEnterBtnClicked";
    private const string Key_NewButterflyGuideShow = "NewButterflyGuideShow";

    public GameObject DesObject;
    public GameObject ParticleObject;
    public GameObject targetObject;
    public Image ButterflyButton;
    public GameObject HandObject;
    public DOTweenPath path;


    private bool _ButterflyEnterBtnClicked;
    private void Start()
    {
        if (!ButterflyEnterBtnClicked)
        {
            ButterflyEnterBtnClicked = true;
        }
        UPlayerPrefs.SetBool(Key_NewButterflyGuideShow, true);

    }
    private bool ButterflyEnterBtnClicked
    {
        get
        {
            return _ButterflyEnterBtnClicked;
        }
        set
        {
            _ButterflyEnterBtnClicked = value;
            UPlayerPrefs.SetBool(Key_ButterflyEnterBtnClicked, value);
        }
    }

    public void okClick()
    {
        StartCoroutine(CloseEvent());
    }

    IEnumerator CloseEvent()
    {
        DesObject.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InQuart);
        yield return new WaitForSeconds(0.25f);
        ParticleObject.SetActive(true);
        yield return new WaitForSeconds(0.08f);
        // Making the target the last child of its parent draws it over its siblings when the
        // particle arrives.
        targetObject.transform.SetAsLastSibling();

        List<Vector3> lists = CUtils.ListDeepCopy(path.wps);
        // The target's position is read at this moment and added as the final waypoint, so the
        // CatmullRom flight ends on the target wherever it is now.
        lists.Add(targetObject.transform.position);

        Vector3[] vec3Array = lists.ToArray();
        ParticleObject.transform.DOPath(vec3Array, 0.4f, DG.Tweening.PathType.CatmullRom, PathMode.Full3D).Play().SetEase(Ease.InQuart);
        // The waits add up to about 1.23 s. There are 0.25 s and 0.08 s before the flight, the
        // sound and the event come 0.1 s into the 0.4 s flight, and 0.8 s pass before the hand
        // appears.
        yield return new WaitForSeconds(0.1f);
        Sound.instance.Play(Sound.Others.ExtraCollect, 1f);
        EventDispatcher.TriggerEvent("UnlockNewSubwordCompleteButterfly");
        yield return new WaitForSeconds(0.8f);

        HandObject.SetActive(true);
        EventDispatcher.TriggerEvent(GlobalEvents.ShowBanner);

    }

    private void Update()
    {
        
    }
}
