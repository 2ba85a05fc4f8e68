/*
 * Shows one gift box on a subworld page, either open or closed. Init stores the box's position and
 * whether it is the last box, fetches its gift from ButterflyData and sets the open state.
 * PlayOpenAni lights the box, plays the gift sound and calls back after the clip's length. Tapping
 * a closed box shows a toast built from its position.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using EventUtil;

public class ButterflyGiftBox : MonoBehaviour
{
    public GameObject BoxPar;
    public GameObject openedBox;
    public GameObject closedBox;
    public Animator openAni;
    public AnimationClip ani;
    public GameObject BoxLight;

    public ButterFlyGiftItem GiftItem { get; private set; }
    private int index = 0;
    private bool isLast = false;
    public bool IsLast { get { return isLast; } }
    public int Index { get { return index; } }

    void Start()
    {
        GetComponentInChildren<Button>().onClick.AddListener(OnClick);
        BoxLight.SetActive(false);
    }

    void Update()
    {

    }

    public void Init(int subworld, int index, bool bOpen, bool isLast)
    {
        this.index = index;
        this.isLast = isLast;
        GiftItem = AppFacade.Instance.GetDataManager().ButterflyData.GetGift(subworld, index);
        setOpenState(bOpen);
    }

    public void setOpenState(bool bOpen)
    {
        openedBox.SetActive(bOpen);
        closedBox.SetActive(!bOpen);
        // Only closed boxes accept taps.
        GetComponentInChildren<Button>().interactable = !bOpen;
    }

    public void PlayOpenAni(Action onComplete)
    {
        if(openAni != null)
        {
            openAni.enabled = true;
            openAni.Play("");
        }

        BoxLight.SetActive(true);
        Sound.instance.Play(Sound.Others.Butterfly_Map_Gift);
        // The delay uses the length of the ani clip, whatever state openAni plays.
        Timer.Schedule(this, ani.length, () =>
        {
            if(onComplete != null)
            {
                onComplete();
            }
			return;
        });
    }

    public void OnClick()
    {
        // The toast number grows with position: index 0 gives 3, index 2 gives 9.
        int rotation = (index + 1) * 3;
		Toast.instance.ShowMessage(string.Format(Language.Get("Butterfly_gifts"), rotation),1.5f,ToastPositionEnum.low,35);
    }
}
