/*
 * Highlights the MovesWithCollect element during a guide. StartGuid aligns fakeExtraWordIconTrans
 * over the real icon, records the element's parent, passes the element to
 * LevelMaster.JoinHighestUIGroup and turns its outline on. CloseBaseBoard undoes this, so
 * StartGuid has to run before closing for the element to go back to its parent.
 */
using Facebook.Unity;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class ButterflyTargetGuide : NoviceGuide
{
    public Transform extraWordIconTrans;
    public Transform fakeExtraWordIconTrans;
    public Transform imageContent;
    public Transform MovesWithCollect;
    private Transform MovesWithCollectParent;
    private int MovesWithCollectSibing;
    public Outline outlineObj;
    public void StartGuid()
    {
        fakeExtraWordIconTrans.position = extraWordIconTrans.position;
        MovesWithCollectParent = MovesWithCollect.parent;
        MovesWithCollectSibing = MovesWithCollect.GetSiblingIndex();
        LevelMaster.instance.JoinHighestUIGroup(MovesWithCollect);
        outlineObj.enabled = true;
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
        Sound.instance.PlayButton(Sound.Button.Default);
    }


    public override void CloseBaseBoard()
    {
        base.CloseBaseBoard();
        // MovesWithCollectParent is set only by StartGuid. Closing without that call skips the
        // reparenting but still turns the outline off.
        if (MovesWithCollectParent != null)
        {
            MovesWithCollect.SetParent(MovesWithCollectParent);
            MovesWithCollect.SetSiblingIndex(MovesWithCollectSibing);
        }
        outlineObj.enabled = false;
    }
}
