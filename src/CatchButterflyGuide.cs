/*
 * Shows the catch-butterfly hint aligned with the extra-word icon. When the player confirms, GetIt
 * plays the button sound; if needContinueGame is set, it first raises
 * RestartPasslevelButterflyGame.
 */
using UnityEngine;
using UnityEngine.UI;
using EventUtil;
using Facebook.Unity;

public class CatchButterflyGuide : NoviceGuide
{
    public Transform extraWordIconTrans;
    public Transform fakeExtraWordIconTrans;
    public Transform imageContent;
    public bool needContinueGame = false;

    public void StartGuid()
    {
        // extraWordIconTrans may be left unassigned. In that case fakeExtraWordIconTrans keeps its
        // own position.
        if (extraWordIconTrans != null)
        {
            fakeExtraWordIconTrans.position = extraWordIconTrans.position;
        }
       
    }

    private void ChangeContentPosition(float yDistance)
    {
        imageContent.localPosition += new Vector3(0, yDistance, 0);
        imageContent.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        Debug.Log("");
    }

    public void GetIt()
    {
        if (needContinueGame)
        {
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.RestartPasslevelButterflyGame);
        }
        Sound.instance.PlayButton(Sound.Button.Default);
    }

    public override void CloseBaseBoard()
    {
        Debug.Log("");
        base.CloseBaseBoard();
    }
}
