/*
 * Runs the guide step for the specific-letter hint. Pressing the guide button fires the hint
 * through SkillManager, closes the first board and shows the second. Selecting a cell, through the
 * SelectACell event, closes the second board and records a guide-use reward. CloseBaseBoard closes
 * the third board and deactivates the guide once hidingAnimation has played. InitData hides the
 * hint's half badge and counter while the guide runs, and OnDisable restores them and drops the
 * event listener.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EventUtil;

public class GuideSpecificHint : NoviceGuide
{
    [SerializeField]
    public GameObject firstBoard;

    [SerializeField]
    public GameObject secondBoard;

    [SerializeField]
    public GameObject thirdBoard;

    [SerializeField]
    public GameObject hand;

    public Button GuideButton;
    public Button _confirmCancelButton;
    public Image HintImage;
    public Image SourceHintImage;
    public Canvas selfCanvas;

    public Sprite CloseImage;
    public GameObject FreeObject;
    public RawImage _rawImage;

    public SkillManager _skillManager;

    public Transform _confirmBoxYesTrans;
    public Transform _specificHintTrans;

    public void InitData()
    {
        _skillManager._specificHint._hintHalfComp.HideHintHalf();
        _skillManager._specificHint._skillCountObject.SetActive(false);
    }

    void Start()
    {
        EventDispatcher.AddEventListener(GlobalEvents.SelectACell,
                                          OnSelectACell);

        // Raised so the guide draws above the game. ButtonClick drops it to 0 once the second
        // board is up.
        selfCanvas.sortingOrder = 5;
    }

    void OnDisable()
    {
        _confirmCancelButton.interactable = true;
        SourceHintImage.enabled = true;
        _skillManager._specificHint.CheckHintHalfStatus();
        int specificRemainCount = AppFacade.Instance.GetDataManager().SkillData.
            SpecificHintRemainCount;
        // The counter comes back only while the player still has specific hints left.
        if (specificRemainCount > 0)
        {
            _skillManager._specificHint._skillCountObject.SetActive(true);
        }
        EventDispatcher.RemoveEventListener(GlobalEvents.SelectACell, OnSelectACell);
    }

    public override void CloseBaseBoard()
    {
        thirdBoard.GetComponent<Animator>().SetTrigger("close");
        hand.SetActive(false);
        Timer.Schedule(this, hidingAnimation.length, () =>
        {
            gameObject.SetActive(false);
        });
    }

    private void OnSelectACell()
    {
        // When secondBoard is not assigned, nothing happens here, and no reward is recorded.
        if (secondBoard)
        {
            secondBoard.GetComponent<Animator>().SetTrigger("close");
            Timer.Schedule(this, hidingAnimation.length, () =>
            {
                secondBoard.SetActive(false);
            });

            //Novice Guide
            AppFacade.Instance.GetDataManager().
                PropStatisticsData.AddReward(
                    PropStatisticsData.RewardLocation.GuidUse, 0,
                    1, 0, 0);
        }
    }

    public void ButtonClick()
    {
        // freeTime is raised before SpecificHintClick runs. The guide button is then disabled so
        // the guided press fires only once.
        _skillManager._specificHint.freeTime = true;
        _skillManager._specificHint.SpecificHintClick();
        GuideButton.interactable = false;
        HintImage.sprite = CloseImage;
        FreeObject.SetActive(false);

        if (firstBoard)
        {
            firstBoard.GetComponent<Animator>().SetTrigger("close");
            Timer.Schedule(this, hidingAnimation.length, () =>
            {
                firstBoard.SetActive(false);
            });
            hand.SetActive(false);
        }

        if (secondBoard)
        {
            _rawImage.enabled = false;
            secondBoard.SetActive(true);
            SourceHintImage.enabled = false;
            selfCanvas.sortingOrder = 0;
        }
    }
}
