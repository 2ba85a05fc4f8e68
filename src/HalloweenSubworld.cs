/*
 * Drives one map page of level buttons and gift boxes. All progress is read from the shared
 * localHalloweenData (playedLevel, turn, rewardBoxIndex, bainfo.levelGropuIndex) and from
 * halloweenType. Init wires the click event and sets button and box states. The controller then
 * calls either GiveUp, which rewinds playedLevel to 0 and rebuilds the buttons, or Show, which
 * plays the progress: it opens a gift box after the third or fifth level, unlocks the next button,
 * or asks the controller for the next or final turn. When the map was opened through EnterMap,
 * Show leaves the unlock to Update, which waits for the current animation to finish.
 */
using System;
using System.Linq;
using UnityEngine;

public class HalloweenSubworld : MonoBehaviour
{
	public HalloweenLevelButton[] buttons;
	public HalloweenGiftBox[] giftBoxs;
	private HalloweenMapController controller;
	private int gameTrun;
	private int startLevelIndex;
	/// <summary>
	/// Five levels, indexed 0–4. playedLevel counts cleared levels, so a value of 5 means the turn
	/// is complete.
	/// </summary>
	private int LevelCount = 5;
	/// <summary>
	/// Set by Show only for a fresh entry, then polled and cleared by Update.
	/// </summary>
	private bool isFromeEnter;
    public MapButterFly butterFly;
    public GameObject ImageWater;
    private int aniIndex;
	private HalloweenRewardDialog giftBoxDialog;

    void Start()
	{
		
	}

	private event Action<int, int, int> _LevelClick;
	/// <summary>
	/// The custom accessors add a handler only if it is not already in the invocation list, so
	/// repeated Init calls do not register onClick twice.
	/// </summary>
	public event Action<int, int, int> LevelClickEvent
	{
		add
		{
			if (_LevelClick == null || !_LevelClick.GetInvocationList().Contains(value))
			{
				_LevelClick += value;
			}
		}
		remove
		{
			if (_LevelClick != null && _LevelClick.GetInvocationList().Contains(value))
			{
				_LevelClick -= value;
			}
		}
	}

	 /// <summary>
	 /// 初始化
	 /// </summary>
	 /// <param name="parent"></param>
	 /// <param name="trun"></param>

	public void Init(HalloweenMapController parent, int trun, Action<int,int,int> onClick, HalloweenRewardDialog giftBoxDialog)
	{
		controller = parent;
		// The number of levels already played. Each button whose index is below it gets true as
		// its second state argument.
		startLevelIndex = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel;
		gameTrun = trun;
		this.giftBoxDialog = giftBoxDialog;
		LevelClickEvent += onClick;

		int level = 0;
		// A turn past the end of levelGropuIndex falls back to the last group, or to 0 when the
		// array is empty.
		if (trun >= AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.bainfo.levelGropuIndex.Length)
		{
			if(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.bainfo.levelGropuIndex.Length == 0)
			{
				level = 0;
			}
			else
			{
				level = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.bainfo.levelGropuIndex.Last();
			}
		}
		else
		{
			level = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.bainfo.levelGropuIndex[trun];
		}

		int numButtons = LevelCount;
		// Assumes buttons holds at least LevelCount entries.
		for (int i = 0; i < numButtons; ++i)
		{
            var btn = buttons[i];
			btn.SetClickListener(OnLevelClick);
			btn.SetLevel(i);
			btn.SetLevelBtnState(GetBtnState(i), (startLevelIndex > i));
            
		}
		var butterflyQuitType = AppFacade.Instance.GetDataManager().BigActivitysdata.halloweenType;


		for (int i = 0; i < giftBoxs.Length; ++i)
		{
			var box = giftBoxs[i];
			// Only the last box in the array is flagged as the last one, which selects the
			// last-box art in the reward dialog.
			box.Init(trun, i, isGiftBoxOpened(i), i== giftBoxs.Length -1);
			// After a win that brought playedLevel to 3 on a non-fresh entry, every box's dot is
			// turned off first. Show turns the opened box's dot back on after its animation.
			if (!HalloweenMapController.IsFromEnter && startLevelIndex == 3 && butterflyQuitType == LevelData.ButterflyModeQuitType.Win)
			{
				box.setDotState(false);
			}
		}
		var Ani = this.gameObject.GetComponent<Animator>();

		if (!HalloweenMapController.IsFromEnter)
		{
			// Jumps the start animation to its end (normalised time 1), so a map returned to from
			// a level appears already built.
			Ani.Play("HalloweenMapStart", 0, 1f);
			if (butterflyQuitType == LevelData.ButterflyModeQuitType.Win)
			{
				// Requires startLevelIndex of at least 1 on a win. The just-cleared button's dot
				// is turned off so that Show or PlayUnlockLevelAni can turn it back on.
				buttons[startLevelIndex - 1].setDotState(false);

			}
		}

    }

	private HW_LevelBtnState GetBtnState(int level)
	{

		// Example: with playedLevel 2, levels 0, 1 and 2 report passed and levels 3 and 4 report
		// locked.
		int playedLevel = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel;
		if (level < playedLevel)
		{
			return HW_LevelBtnState.passed;
		}
		else if (level == playedLevel)
        {
			return HW_LevelBtnState.passed;
        }
        return HW_LevelBtnState.locked;
    }

    /// <summary>
    /// 宝箱是否被打开
    /// </summary>
    /// <returns></returns>
    bool isGiftBoxOpened(int index)
	{

		// rewardBoxIndex -1 means no box is open, and 0 means box 0 is open. Show increments it
		// each time a reward dialog is shown.
		return  index <= AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.rewardBoxIndex;
	}
	/// <summary>
	/// 关卡点击，弹出进入关卡触发
	/// </summary>
	/// <param name="level"></param>
	void OnLevelClick(int level)
	{
		var turn = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn;
		int subWorldIndex = 0;
		// Same group lookup as Init, but it has no separate branch for an empty array.
		if(turn >= AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.bainfo.levelGropuIndex.Length)
		{
			subWorldIndex = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.bainfo.levelGropuIndex.Last();
		}
		else
		{
			subWorldIndex = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.bainfo.levelGropuIndex[turn];
		}

        if (_LevelClick != null)
        {
            _LevelClick.Invoke(level, turn, subWorldIndex);
        }
    }
	public void GiveUp()
	{
        int unlockedLevel = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel;

        // Example: with playedLevel 3, offset is 4, so the lose clip starts at 1 − 4/5 = 0.2 and
        // the rebuild runs after 1.2 × 0.8 = 0.96 s. With playedLevel 1, offset 1.5 gives a start
        // of 0.7 and a delay of 0.36 s. More progress therefore plays more of the clip.
        float offset = unlockedLevel > 2 ? unlockedLevel + 1f : unlockedLevel + 0.5f;
        if (unlockedLevel > 0)
        {
			var Ani = this.gameObject.GetComponent<Animator>();
            Ani.Play("HalloweenMapLose" + 4 +" 0 0", 0, 1 - offset / 5f);
            // Progress is wiped here, so the rebuild below marks only level 0 as passed.
            AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel = 0;
            startLevelIndex = 0;
        }

        Timer.Schedule(this, 1.2f* (offset / 5f), () =>
        {
			var Ani = this.gameObject.GetComponent<Animator>();
			// The animator is disabled so that it cannot override the button and box states set
			// next.
			Ani.enabled = false;
			var trun = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn;
			for (int i = 0; i < LevelCount; ++i)
			{
				buttons[i].SetClickListener(OnLevelClick);
				buttons[i].SetLevel(i);
				buttons[i].SetLevelBtnState(GetBtnState(i), (startLevelIndex > i));
			}
			for (int i = 0; i < giftBoxs.Length; ++i)
			{
				giftBoxs[i].Init(trun, i, isGiftBoxOpened(i), i == giftBoxs.Length - 1);
			}
			// The first level becomes playable immediately after the rewind.
			buttons[0].Unlock(0);

		});
	}
	/// <summary>
	/// 进入决策
	/// </summary>
	/// <param name="IsFromEnter"></param>
	public void Show(bool IsFromEnter)
    {
		var Ani = this.gameObject.GetComponent<Animator>();
		Ani.enabled = true;

		int unlockedLevel = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel;
		var butterflyQuitType = AppFacade.Instance.GetDataManager().BigActivitysdata.halloweenType;

		if (butterflyQuitType == LevelData.ButterflyModeQuitType.Win )
		{
			// A gift box is due only when the win brought playedLevel to exactly 3 or exactly 5.
			var giftBox = GetToOpenBox();
			if (giftBox != null)
			{
				// Example: with playedLevel 3, button 2's dot turns on, "HalloweenMap3_Giftmin"
				// plays, and box 0 opens.
				buttons[unlockedLevel - 1].setDotState(true);
				if (unlockedLevel == 3)
				{
					Ani.Play("HalloweenMap3_Giftmin");
				}
				if (unlockedLevel > 4)
				{
					Ani.Play("HalloweenMap5_Giftmax");
				}
				giftBox.PlayOpenAni(()=>{
					if (giftBoxDialog != null && giftBox.gifts.Count > 0)
					{
						// The map continues only after the player closes the reward dialog: the
						// box is marked open, then BoxAfterAni unlocks the next level or ends the
						// turn.
						giftBoxDialog.onDialogClosed += (dlg) =>
						{
							giftBox.setDotState(true);
							giftBox.OpenState();
							BoxAfterAni(unlockedLevel);

						};
						// A positive spengCoin picks the second reward list, but only when the box
						// has more than one.
						if (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.spengCoin > 0 && giftBox.gifts.Count > 1)
						{
							giftBoxDialog.ShowGift(CUtils.GetRewardDictionary(giftBox.gifts[1]),giftBox.IsLast);
						}
						else
                        {
                            giftBoxDialog.ShowGift(CUtils.GetRewardDictionary(giftBox.gifts[0]), giftBox.IsLast);
                        }
						// Counted as soon as the dialog shows, so a reload sees this box as opened
						// even if the dialog was never closed.
						AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.rewardBoxIndex++;
					}
					else
					{
						giftBox.setDotState(true);
						giftBox.OpenState();
						BoxAfterAni(unlockedLevel);
					}

				});
			}
			else
			{
				var isEnd = unlockedLevel >= LevelCount;
				// Below five cleared levels the next button unlocks; at five the turn ends.
				if (!isEnd)
				{
					PlayUnlockLevelAni();

				}
				else
				{
					GoToNextPage(isEnd);
				}
			}              
        }
		else
		{
			// No win: a fresh entry defers the unlock to Update; otherwise the unlock animation
			// plays now, or the turn ends if all five levels are played.
			if (unlockedLevel < LevelCount)
			{
				if (IsFromEnter)
				{
					isFromeEnter = true; //进来的时候需要判断是否需要播放特效4（因为刚开始地图没有拼出特效4）
				}
				else
				{
					PlayUnlockLevelAni();

				}

			}
			else
			{
				GoToNextPage(true);
			}
		}
	}
	/// <summary>
	/// After box 0 (playedLevel 3), plays the transition clip and unlocks button 3 after 1 s. After
	/// box 1 (playedLevel 5), moves to the next page instead.
	/// </summary>
	public void BoxAfterAni(int unlockedLevel)
	{
		var Ani = this.gameObject.GetComponent<Animator>();
		var isEnd = unlockedLevel >= LevelCount;
		if (!isEnd)
		{
			if (unlockedLevel == 3)
			{
				Ani.Play("HalloweenMapGiftmin_4");
			}

			Timer.Schedule(this, 1f, () =>
			{
				if (unlockedLevel < LevelCount)
				{
					buttons[unlockedLevel].Unlock(0.1f);
				}
			});
		}
		else
		{
			GoToNextPage(isEnd);
		}
	}
    void Update()
    {
		if (isFromeEnter)
		{
			int unlockLevel = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel;
			//主题动画位置
			var Ani = this.gameObject.GetComponent<Animator>();
			// Waits until the current state on layer 0 has played through once before unlocking.
			if (Ani.GetCurrentAnimatorStateInfo(0).normalizedTime>=1)
			{
				isFromeEnter = false;
				// The unlock waits 1 s when some progress exists and happens immediately at the
				// start of a turn.
				var time2 = unlockLevel > 0 ? 1 : 0;
				var isEnd = unlockLevel >= LevelCount;
				if (!isEnd)
				{
					Timer.Schedule(this, time2, () =>
					{
						if (unlockLevel < LevelCount)
						{
							buttons[unlockLevel].Unlock(0);
						}
					});
				}
				else
				{
					GoToNextPage(isEnd);
				}

			}
		}
    }
	void GoToNextPage(bool isEnd)
	{
		Timer.Schedule(this, 0.5f, () =>
		{
			int gropuIndex = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.bainfo.levelGropuIndex.Length;
			var turn = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn;
			// Example: with levelGropuIndex length 3, turns 0 and 1 open the next-turn dialog and
			// turn 2 or later opens the full-win dialog, 0.5 s after this call.
			if (turn >= gropuIndex-1)
			{
                controller.FinishTurn();
            }
			else
			{
				controller.NextTurn();
			}
		});

	}
	private HalloweenGiftBox GetToOpenBox()
	{
		int unlockedLevel1 = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel;
		// Box 0 belongs to the third cleared level and box 1 to the fifth. Any other count returns
		// null.
		if (unlockedLevel1 == 3)
		{
			return giftBoxs[0];
		}
		else if (unlockedLevel1 == LevelCount)
		{
			return giftBoxs[1];
		}
		
		return null;
	}
	private void PlayUnlockLevelAni()
	{
		int unlockedLevel1 = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel;
        var Ani = this.gameObject.GetComponent<Animator>();

        // Example: with playedLevel 2, button 1's dot turns on, "HalloweenMap2_3" plays, and
        // button 2 unlocks 1.5 s later. At 0, the start clip plays and button 0 unlocks at once.
        var time2 = unlockedLevel1 > 0 ? 1.5f : 0f;
		if (unlockedLevel1 == 0)
		{
			Ani.Play("HalloweenMapStart");
        }
        else
        {
            buttons[unlockedLevel1 - 1].setDotState(true);
            Ani.Play("HalloweenMap" + (unlockedLevel1) + "_" + (unlockedLevel1 + 1));
        }
        Timer.Schedule(this, time2, () =>
        {
			if (unlockedLevel1 < LevelCount)
			{
				buttons[unlockedLevel1].Unlock(0);
			}
		});
	}
	public void UpdateButtonsState()
	{
		// Shows BoxPar on every button whose state is current. The controller's static
		// updateButtons reaches this method.
		for (var i = 0; i < LevelCount; i++)
        {
            if (buttons[i].levelState == HW_LevelBtnState.current)
            {
                buttons[i].BoxPar.SetActive(true);
            }
        }
    }
}
