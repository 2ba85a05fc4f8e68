/*
 * Gift box on the Halloween map. Init stores the box position and looks up its gift list from the
 * event reward table. The table key is built from the current turn and the box index, and key
 * "1001" is used when nothing matches. setOpenState switches open and closed visuals, disables the
 * button once opened and plays the map animation. After two seconds it shows BoxPar only on closed
 * boxes. Clicking a box shows a toast with a gift count chosen by index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HalloweenGiftBox : MonoBehaviour {
    public GameObject BoxPar;
    public GameObject openedBox;
    public GameObject closedBox;
    public Image[] dotImage;
    public Animator openAni;
    public AnimationClip ani;
    public GameObject BoxLight;
    public List<string> gifts;
    private int index;
    private bool isLast;

    public bool IsLast {
        get { return isLast; }
    }

    public int Index {
        get { return index; }
    }

    void Start () {
        GetComponentInChildren<Button>().onClick.AddListener(OnClick);
    }
	
	void Update () {
	}

    public void Init(int subworld, int index, bool bOpen, bool isLast) {
        BoxPar.SetActive(false);
        this.index = index;
        this.isLast = isLast;
        int level = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn + 1;
        // Example: turn 0 and index 1 give level 1 and key "1002"; turn 11 and index 0 give
        // "12001".
        string key = level + "00" + (index + 1);

        bool isContainsKey = AppFacade.Instance.GetDataManager().BigActivitysdata.bActivitysData.data.rewards.TryGetValue(key, out this.gifts);
        if (isContainsKey == false) this.gifts = AppFacade.Instance.GetDataManager().BigActivitysdata.bActivitysData.data.rewards["1001"];
        setOpenState(bOpen);
        if (bOpen) {
            // An opened box gets its own empty list; the list in the reward table is left as is.
            this.gifts = new List<string>();
        }
        
    }

    public void setOpenState(bool bOpen) {
        openedBox.SetActive(bOpen);
        closedBox.SetActive(!bOpen);

        // Opened boxes can no longer be clicked.
        GetComponentInChildren<Button>().interactable = !bOpen;

        if (openAni != null) {
            openAni.enabled = true;
            openAni.Play("HalloweenMapBoxparani");
        }
        // Dots are hidden for closed boxes, and for open boxes while playedLevel is below 3;
        // otherwise they keep their current state.
        if (!bOpen || (bOpen && AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel < 3)) {
            setDotState(false);
        }

        Timer.Schedule(this, 2f, () => {
            BoxPar.SetActive(!(bOpen));
        });
    }

    public void setDotState(bool bOpen) {
        if (dotImage.Length > 0) {
            for (int i = 0; i < dotImage.Length; i++) {
                dotImage[i].gameObject.SetActive(bOpen);
            }
        }
    }

    /// <summary>
    /// Plays only the sound and calls onComplete after one second; the visuals are switched
    /// separately, for example by OpenState.
    /// </summary>
    public void PlayOpenAni(System.Action onComplete)
    {
        Sound.instance.Play(Sound.Others.Butterfly_Map_Gift);

        Timer.Schedule(this, 1f, () => {
            if (onComplete != null) {
                onComplete();
            }
        });
    }

    /// <summary>
    /// Sets the opened look at once and stops the animator, with no delayed step.
    /// </summary>
    public void OpenState() {
        openedBox.SetActive(true);
        closedBox.SetActive(false);
        BoxPar.SetActive(false);
        if (openAni != null) {
            openAni.enabled = false;
        }
    }

    public void OnClick() {
        // Index 1 gives 5; index 0 and every other index give 3.
        int num = 3;
        if (index == 0) {
            num = 3;
        }
        if (index == 1) {
            num = 5;
        }
        Toast.instance.ShowMessage(string.Format(Language.Get("Butterfly_gifts"), num), 1.5f, ToastPositionEnum.low, 35);
    }
}
