/*
 * Asks the player whether to abandon the butterfly level. OnEnable shows caught/target. Yes plays
 * loss effects, zeroes the score, counts a failure, records GiveUp and reports the fail. After the
 * Yes animation it loads the event map or the butterfly map. No hides this dialog and either opens
 * the fail dialog, when no moves remain, or gives control back to the line drawer.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButterflyGiveUpDialog : MonoBehaviour
{
	public GameObject ButterflyFailDialog;

	public GameObject ButterflyExitDialog;

	public ButterFlyGame butterflyGame;

	public Text butterflyText;

	public Animator ani;

	public AnimationClip YesAnimation;

	public AnimationClip NoAnimation;

	public GameObject butterflyPar;

	public GameObject heartPar;

	protected virtual void OnEnable()
	{
		butterflyText.text = string.Concat(butterflyGame.catchedCount, "/", butterflyGame.statusPanel.target);
	}

	public virtual void YesButtonClick()
	{
		Sound.instance.Play(Sound.Others.Butterfly_Lose);
		butterflyPar.SetActive(true);
		heartPar.SetActive(true);
		ani.SetTrigger("Yes");
		StartCoroutine(YesButtonCor());
		// Score, failure count and quit type are set right away, so the scene loaded after the
		// animation already sees them.
		AppFacade.Instance.GetDataManager().ScoreData.PlayerScore = 0;
		AppFacade.Instance.GetDataManager().LevelData.ButterflyLevelFailedTimes++;
		AppFacade.Instance.GetDataManager().LevelData.butterflyModeQuitType = LevelData.ButterflyModeQuitType.GiveUp;
		if (CUtils.IsHalloweenGame())
		{
			// A given-up event level resets the event's turn when its map loads again.
			AppFacade.Instance.GetDataManager().BigActivitysdata.halloweenType = LevelData.ButterflyModeQuitType.GiveUp;
		}
		if (LevelMaster.instance != null)
		{
			LevelMaster.instance.gamePtr.UpLoadFailPassEvent();
		}
	}

	protected virtual IEnumerator YesButtonCor()
	{
		yield return new WaitForSeconds(YesAnimation.length);
		// The scene load waits for the Yes animation so its effects can play out.
		AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync(CUtils.IsHalloweenGame() ? PreloadDefine.COMMON_HALLOWEEN_MAP : "ButterFlyGameMap", LoadSceneMode.Single);
	}

	public virtual void NoButtonClick()
	{
		Sound.instance.PlayButton(Sound.Button.Default);
		ani.SetTrigger("No");
		Close();
		// With zero or negative moves the level cannot continue, so the fail dialog opens.
		// Otherwise, the line drawer's canControl is switched back on.
		if (butterflyGame.moves <= 0)
		{
			ButterflyFailDialog.SetActive(true);
		}
		else
		{
			butterflyGame._pan.lineDrawer.canControl = true;
		}
	}

	public virtual void Close()
	{
		StartCoroutine(CloseCor());
	}

	protected virtual IEnumerator CloseCor()
	{
		yield return new WaitForSeconds(NoAnimation.length);
		base.gameObject.SetActive(false);
	}
}
