/*
 * A dialog the map controller activates when a turn's levels are finished and another turn
 * remains. Its play button moves the shared activity data to the next turn and reloads the map
 * scene directly, so IsFromEnter is not set again. Close plays an optional hide animation before
 * deactivating, but does nothing unless isShowing is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class HalloweenNextTurnDialog : MonoBehaviour
{
	public Animator anim;
	public AnimationClip hidingAnimation;

	public DialogType dialogType;

	protected bool isShowing;
	protected AnimatorStateInfo info;

	public RawImage winMask;
	public GameObject winFlowerPar;
	public Text levelText;
	public Text TotalScoreText;

	protected int oldScore;
	protected int newScore;
	protected int endScore;
	protected bool isPlayOnButtonClicked;


	protected virtual void Start()
    {

    }

    protected virtual IEnumerator winCor()
	{
		// Shows the win particles 1.7 s after the coroutine starts.
		yield return new WaitForSeconds(1.7f);
		winFlowerPar.SetActive(true);
	}

	public virtual void PlayOnButtonClick()
	{
		// Guards against a double tap advancing the turn twice. The flag is never reset here; the
		// scene reload replaces this object.
		if (isPlayOnButtonClicked)
		{
			return;
		}
		isPlayOnButtonClicked = true;
		Sound.instance.PlayButton(Sound.Button.Default);

		// This starts a new round: the turn goes up by one, no levels are played yet, so no last
		// level's outcome is left to show, and rewardBoxIndex is -1 so no box counts as opened.
		AppFacade.Instance.GetDataManager().BigActivitysdata.halloweenType = LevelData.ButterflyModeQuitType.None;
		AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn++;
		AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel =0;
		AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.rewardBoxIndex = -1;

		// A Single-mode load, so the whole map scene is rebuilt, and Init reads the turn that was
		// just incremented.
		AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("HalloweenMap", LoadSceneMode.Single);
	}

	protected virtual IEnumerator DoProgressBarIncrease()
	{

		yield return new WaitForSeconds(2.8f);

	}

	public virtual void Close()
	{
		if (!isShowing)
			return;

		isShowing = false;

		// When both the animator and the clip are set, the hide trigger fires and DoClose waits
		// for the clip's length. Otherwise the dialog closes at once.
		if (anim != null && hidingAnimation != null)
		{
			anim.SetTrigger("hide"); 
			Timer.Schedule(this, hidingAnimation.length, DoClose); 
		}
		else
		{
			DoClose();
		}
	}

	protected virtual void DoClose()
	{
		isShowing = false;

		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns true when there is no animator, or when layer 0 is currently in the state named
	/// "Idle".
	/// </summary>
	public virtual bool IsIdle()
	{
		if (anim != null)
		{
			info = anim.GetCurrentAnimatorStateInfo(0);
			return info.IsName("Idle");
		}

		return true;
	}

	private void CloseUserGuide()
	{
	
	}
}
