/*
 * Plays a looping tutorial for the multi-hint feature. Start triggers Show on every cell in
 * AllCells, picks the locked or unlocked caption from the saved skill data, then starts
 * AnimationCor. AnimationCor repeats a fixed cycle on the cells in AnimateCellList: the hint
 * button press, the cells receiving the hint, the answers hiding, and the effects clearing. The
 * loop has no exit of its own and ends when Unity stops the coroutine with its object.
 */
using System.Collections;
using UnityEngine;

public class MultiHintGuideDialog : Dialog
{
	public GuideCell[] AnimateCellList;

	public GuideCell[] AllCells;

	public Transform HintIconTransform;

	public GameObject hintClickEffect;

	public Animator ani;

	public GameObject lockText;

	public GameObject unlockText;

	/// <summary>
	/// With a base of 80, this value sets the scale used in CellFlyAnimation: 60 / 80 = 0.75.
	/// </summary>
	private float _cellSize = 60f;

	protected override void Start()
	{
		base.Start();
		GuideCell[] allCells = AllCells;
		for (int i = 0; i < allCells.Length; i++)
		{
			allCells[i].ani.SetTrigger("Show");
		}
		CheckTextShow();
		StartCoroutine(AnimationCor());
	}

	private void CheckTextShow()
	{
		if (AppFacade.Instance.GetDataManager().SkillData.MultiHintUnlock)
		{
			unlockText.SetActive(value: true);
			lockText.SetActive(value: false);
		}
		else
		{
			unlockText.SetActive(value: false);
			lockText.SetActive(value: true);
		}
	}

	public override void Show()
	{
		base.Show();
	}

	private IEnumerator AnimationCor()
	{
		yield return new WaitForSeconds(1f);
		// Each pass takes 3.5 seconds: 0.5 s to the click effect and fly, 2 s to the answers
		// hiding, then 1 s to the effects clearing.
		while (true)
		{
			HintClickAnimation();
			yield return new WaitForSeconds(0.5f);
			hintClickEffect.SetActive(value: true);
			CellFlyAnimation();
			yield return new WaitForSeconds(2f);
			CellAnimationReset();
			yield return new WaitForSeconds(1f);
			CellStatusReset();
		}
	}

	private void CellAnimationReset()
	{
		GuideCell[] animateCellList = AnimateCellList;
		foreach (GuideCell obj in animateCellList)
		{
			// Resetting a pending Show trigger first keeps a queued Show from firing after Hide
			// and showing the answer again.
			obj.AnswerImageAni.ResetTrigger("Show");
			obj.AnswerImageAni.SetTrigger("Hide");
			obj.HideText();
		}
	}

	private void CellStatusReset()
	{
		hintClickEffect.SetActive(value: false);
		GuideCell[] animateCellList = AnimateCellList;
		for (int i = 0; i < animateCellList.Length; i++)
		{
			animateCellList[i].multiDownEffect.SetActive(value: false);
		}
	}

	public override void Close()
	{
		base.Close();
	}

	private void HintClickAnimation()
	{
		ani.SetTrigger("show");
	}

	private void CellFlyAnimation()
	{
		GuideCell[] animateCellList = AnimateCellList;
		foreach (GuideCell guideCell in animateCellList)
		{
			// The cell takes the hint icon transform as the source of its multi-hint. The scaling
			// below then shrinks the letter and the effects to fit the guide's cells.
			guideCell.ShowHint(HintIconTransform, HintType.MultiHint);
			Transform transform = guideCell.multiDownEffect.transform;
			Vector3 localScale = Vector3.one * (_cellSize / 80f);
			guideCell.letterText.transform.localScale = localScale;
			guideCell.specificEffect.transform.localScale = localScale;
			guideCell.specificSelectEffect.transform.localScale = localScale;
			transform.localScale = localScale;
		}
	}
}
