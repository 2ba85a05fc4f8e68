/*
 * Shows the result dialog for a lost butterfly level and handles its three exits. On enable it
 * fades out the minimize mask, shows caught/target, records the loss and reads the continue cost.
 * Continue checks the coin balance: if it is short the shop opens, otherwise coins are debited and
 * the game resumes through GameRebirth. If a level master exists, a particle then flies to the
 * move counter. Minimize hides the dialog behind a half-faded mask, and close exits the game and
 * then opens the event map, the retry dialog or the Login scene.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButterFlyFailDialog : InGameDialog
{
	/// <summary>
	/// Activated by the close-button path, only when the player still has lives.
	/// </summary>
	public GameObject InGameRetryDialog;

	public GameObject trailPar;

	public GameObject collectPar;

	public ButterFlyGame butterflyGame;

	public Text butterflyText;

	public Image MinMask;

	public Text MoveCoinText;

	public Text moveText;

	/// <summary>
	/// Set from the "buy_move" value on every enable. It is both the amount compared with the
	/// balance and the amount debited.
	/// </summary>
	protected int m_Cost;

	/// <summary>
	/// Static, so other code can check it without a reference. It goes false as soon as either
	/// close path starts, before the hide animation finishes.
	/// </summary>
	public static bool IsOpen { get; private set; }

	protected override void OnEnable()
	{
		base.OnEnable();
		IsOpen = true;
		// Undoes the 0.4 alpha that MinButtonClick leaves on the mask. The fade runs over the
		// close animation's length and then disables the mask so it stops covering the screen.
		MinMask.DOFade(0f, closeAnimation.length).OnComplete(delegate
		{
			MinMask.enabled = false;
		});
		// For example, 7 caught with a target of 10 shows "7/10".
		butterflyText.text = string.Concat(butterflyGame.catchedCount, "/", butterflyGame.statusPanel.target);
		AppFacade.Instance.GetDataManager().LevelData.butterflyModeQuitType = LevelData.ButterflyModeQuitType.Lose;
		if (CUtils.IsHalloweenGame())
		{
			// A lost event level resets the event's turn when its map loads again.
			AppFacade.Instance.GetDataManager().BigActivitysdata.halloweenType = LevelData.ButterflyModeQuitType.Lose;
		}
		AppFacade.Instance.GetDataManager().LevelData.CatchedButterflyCount = butterflyGame.catchedCount;
		bool rebirthConsume = AppFacade.Instance.GetDataManager().BusinessData.IsHasHintDoubleKey;
		m_Cost = GD.Config("buy_move");
		moveText.text = "+" + GD.Config("add_move");
		MoveCoinText.text = m_Cost.ToString();
	}

	public virtual void GoOnButtonClick()
	{
		Sound.instance.PlayButton(Sound.Button.Default);
		// With too few coins, only the shop opens. Nothing is debited and this dialog stays open.
		if (AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance < m_Cost)
		{
			StoreDialog.Source = StoreDialog.OpenSource.ButtterflyFail;
			DialogController.instance.ShowDialog(DialogType.Shop);
			return;
		}
		// Drawing and the line drawer are re-enabled before GameRebirth, so the restored game
		// accepts input once this dialog closes.
		ani.SetTrigger("minimum");
		butterflyGame.SetForbidenImage(false);
		butterflyGame._pan.lineDrawer.gameObject.SetActive(true);
		AppFacade.Instance.GetDataManager().CurrencyData.DebitBalance(m_Cost);
		AppFacade.Instance.GetDataManager().PropStatisticsData.AddConsume(PropStatisticsData.ConsumeLocation.butterfly_move, 0, 0, 0, m_Cost);
		butterflyGame.GameRebirth();
		Close();
		BQAnalyReport.Output(0, 1, 0, 0, 0, 0, PropStatisticsData.RewardLocation.coinRebirth.ToString(), string.Empty, string.Empty, string.Empty, false);
		// Without a level master, both the hint report and the particle flight are skipped.
		if (LevelMaster.instance != null)
		{
			BQAnalyReport.HintConsumeNew(LevelMaster.instance.gamePtr.GetCheckoutSchedule(), m_Cost, "Rebirth", LevelMaster.instance.gamePtr.GetButterflySchedule(), 100);
		}
		if (LevelMaster.instance == null)
		{
			return;
		}
		// Lifts the trail into the topmost UI group so it draws above the dialog, then moves it to
		// the move counter over one second.
		LevelMaster.instance.JoinHighestUIGroup(trailPar.transform);
		trailPar.transform.DOMove(butterflyGame.statusPanel.moveText.transform.position, 1f).OnComplete(delegate
		{
			LevelMaster.instance.JoinHighestUIGroup(collectPar.transform);
			collectPar.transform.position = butterflyGame.statusPanel.moveText.transform.position;
			collectPar.SetActive(true);
			// Returns the trail to its parent at the local origin, so a later continue starts the
			// flight from the dialog again.
			LevelMaster.instance.ResetToParentNode(trailPar.transform);
			trailPar.transform.localPosition = Vector3.zero;
		});
	}

	public virtual void Close()
	{
		IsOpen = false;
		StartCoroutine(CloseCor());
	}

	public virtual void CloseButton()
	{
		IsOpen = false;
		StartCoroutine(CloseButtonCor());
	}

	/// <summary>
	/// The game exits first, then waits for the close animation before choosing between the event
	/// map, a retry dialog and the Login scene.
	/// </summary>
	protected virtual IEnumerator CloseButtonCor()
	{
		// The game exits before the wait, so exit handling never depends on the animation
		// finishing.
		butterflyGame.OnExitGame();
		yield return new WaitForSeconds(closeAnimation.length);
		base.gameObject.SetActive(false);
		// An event level goes back to the event map. With no lives left the retry dialog is
		// skipped and the Login scene is loaded.
		if (CUtils.IsHalloweenGame())
		{
			AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync(PreloadDefine.COMMON_HALLOWEEN_MAP, LoadSceneMode.Single);
		}
		else if (AppFacade.Instance.GetDataManager().PlayerData.LifeCount > 0)
		{
			butterflyGame.ClearCacheData();
			InGameRetryDialog.SetActive(true);
		}
		else
		{
			AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("Login", LoadSceneMode.Single);
		}
	}

	protected virtual IEnumerator CloseCor()
	{
		yield return new WaitForSeconds(closeAnimation.length);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Leaves the mask at 0.4 alpha over the board. OnEnable fades it out again when the dialog
	/// reopens.
	/// </summary>
	public virtual void MinButtonClick()
	{
		MinMask.enabled = true;
		MinMask.DOFade(0.4f, closeAnimation.length);
		ani.SetTrigger("hide");
		Close();
	}

	public virtual void CloseButtonClick()
	{
		Sound.instance.PlayButton(Sound.Button.Default);
		ani.SetTrigger("hide");
		CloseButton();
	}
}
