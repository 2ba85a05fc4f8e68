/*
 * Shows the hint cost, then for five seconds snaps placeholder shuffle and hint buttons onto the
 * real ones and shifts the content once to match. SetnecessaryElement starts it; the skill bar is
 * hidden until OnDisable.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class ShuffleHintButton : NoviceGuide
{
    public Transform fakeshuffle = null;
    public Transform fakehint = null;
    public Transform[] hintAndShuff;
    public Transform imageContent;
    public Text _coinNum;

    public ShuffleHintButton()
    {
    }
    private void StartGuid()
    {
        if (hintAndShuff.Length >1)
        {
            int tweenValue = 0;
            float shuffPositiony = fakeshuffle.localPosition.y;
            bool changedContentPosition = false;
            // The 0-to-10 int tween over 5 seconds only acts as a per-frame clock for OnUpdate.
            DOTween.To(() => tweenValue, x => tweenValue = x, 10, 5).OnUpdate(() => 
            {
                fakeshuffle.position = hintAndShuff[0].position;
                fakehint.position = hintAndShuff[1].position;
                if (!changedContentPosition)
                {
                    changedContentPosition = true;
                    // Applied once: the shuffle placeholder's local y change since start, e.g. 40
                    // to 100 gives +60.
                    ChangeContentPosition(fakeshuffle.localPosition.y - shuffPositiony);
                }
            }).SetTarget(this);
            
        }
        EventUtil.EventDispatcher.TriggerEvent<bool>(GlobalEvents.HideSkills, false);
    }

    private void ChangeContentPosition(float yDistance)
    {
        imageContent.localPosition += new Vector3(0, yDistance, 0);
        imageContent.gameObject.SetActive(true);
    }
    
    private void OnDisable()
    {
        EventUtil.EventDispatcher.TriggerEvent<bool>(GlobalEvents.HideSkills, true);
    }
    public void SetnecessaryElement(Transform[] hintAndShuff)
    {
        _coinNum.text = AppFacade.Instance.GetDataManager().SkillData.NormalHintCost.ToString();
        // With fewer than two transforms the inspector array is kept, and StartGuid checks it
        // again.
        if (hintAndShuff.Length > 1)
        {
            this.hintAndShuff = hintAndShuff;
        }
        StartGuid();
    }
    
    public void GetIt()
    {
    }

    private void OnDestroy()
    {
        DOTween.Kill(this);
    }
}
