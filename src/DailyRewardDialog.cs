/*
 * Runs the daily gift dialog. Start wires the three gift buttons and the OK button, then draws one
 * reward from GD's daily table by weight and shows its count and icon. Tapping a gift saves the
 * claim time and plays that box's animation, and two seconds later OK becomes usable. OK hands the
 * drawn reward to setReward, which closes this dialog and the current one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardDialog : Dialog
{
	public Button GiftBtn1;
	public Button GiftBtn2;
	public Button GiftBtn3;
	public GameObject animObject;
	public Transform coinsPos;

	private int integral; //存储抽取出来的奖励积分
	private int integralId; //存储抽取出来的奖励Id

	private int total = 0;
	private int total1 = 0;
	private int follow = 0;

	private LitJson.JsonData jd;

	public static LitJson.JsonData myJson;

	public Button ButtonOk;
	public Text signCountText;
	public Image signCountImage;
	public Sprite[] Sprites;

	/// <summary>
	/// Static, so every instance draws from one shared sequence.
	/// </summary>
	static System.Random random = new System.Random();

	protected override void Start()
	{
		base.Start();
		setBtn();
		readSignCount();
	}

	/// <summary>
	/// Stays false until ShowOkButton runs and is cleared on the first OK tap, so setReward runs
	/// only once.
	/// </summary>
	private bool canClickOk;

	private void setBtn()
	{
		if (GiftBtn1 != null)
		{
			// Any gift button disables all three, so only one box can be opened.
			GiftBtn1.onClick.AddListener(delegate()
			{
				OnButtonClick(1);
				GiftBtn1.interactable = false;
				GiftBtn2.interactable = false;
				GiftBtn3.interactable = false;
			});
		}

		if (GiftBtn2 != null)
		{
			GiftBtn2.onClick.AddListener(delegate()
			{
				OnButtonClick(2);
				GiftBtn1.interactable = false;
				GiftBtn2.interactable = false;
				GiftBtn3.interactable = false;
			});
		}

		if (GiftBtn3 != null)
		{
			GiftBtn3.onClick.AddListener(delegate()
			{
				OnButtonClick(3);
				GiftBtn1.interactable = false;
				GiftBtn2.interactable = false;
				GiftBtn3.interactable = false;
			});
		}

		if (ButtonOk != null)
		{
			ButtonOk.onClick.AddListener(delegate()
			{
				if (canClickOk)
				{
					canClickOk = false;
					setReward();
				}
			});
		}
	}

	private void readSignCount()
	{
		// follow runs from 1 to totalPer − 1, since Next excludes its upper bound. With weights
		// 50, 30, 20, follow 40 is not above 50 and picks entry 1, and 60 falls in 51–80 and picks
		// entry 2. Follow 90 fails at i=1; then at i=2 the sum is 80 and it picks entry 3. Each
		// reward is [id, count].
		int totalPer = GD.GetDailyTotalPerNum();
		follow = random.Next(1, totalPer);
		Debug.Log("随机数：" + follow);
		for (int i = 1; i < GD.GetDailyDataCount(); i++)
		{
			DailyData dailyData = GD.GetOneDailyData(i);
			DailyData dailyDataNext = GD.GetOneDailyData(i + 1);

			total += dailyData.per;
			total1 = dailyDataNext.per;
			if (follow > total)
			{
				if (follow <= total + total1)
				{
					integral = dailyDataNext.reward[1];
					integralId = dailyDataNext.reward[0];
					break;
				}
			}
			else
			{
				integral = dailyData.reward[1];
				integralId = dailyData.reward[0];
				break;
			}
		}


		// If no entry matched, integral and integralId stay 0, the text shows "x0" and the sprite
		// is left unchanged.
		signCountText.text = "x" + integral;
		// Sprites needs at least four entries; the ids, in ascending order, map to indices 0, 3, 2
		// and 1.
		if (integralId == 30101)
		{
			signCountImage.sprite = Sprites[0];
		}
		else if (integralId == 30201)
		{
			signCountImage.sprite = Sprites[3];
		}
		else if (integralId == 30301)
		{
			signCountImage.sprite = Sprites[2];
		}
		else if (integralId == 30401)
		{
			signCountImage.sprite = Sprites[1];
		}
	}

	/// <summary>
	/// Used only for the coin reward; it closes 0.8 s after the coin flight's callback fires.
	/// </summary>
	private IEnumerator WaitClose()
	{
		yield return new WaitForSeconds(0.8f);
		Close();
		DialogController.instance.CloseCurrentDialog();
	}

	private void setReward()
	{
		//名利=30101，闪电提示=30201，定位提示=30301，多重提示=30401

		if (integralId == 30101)
		{
			MonoSingleton<StaticUI>.Instance.CoinsFly(
				coinsPos.position, integral, () =>
				{ 
					StartCoroutine(WaitClose()); 
				});
		}
		else if (integralId == 30201)
		{
			AppFacade.Instance.GetDataManager().SkillData.AddNormalHintCount(integral);
			Close();
			DialogController.instance.CloseCurrentDialog();
		}
		else if (integralId == 30301)
		{
			AppFacade.Instance.GetDataManager().SkillData.AddSpecificHintCount(integral);
			Close();
			DialogController.instance.CloseCurrentDialog();
		}
		else if (integralId == 30401)
		{
			AppFacade.Instance.GetDataManager().SkillData.AddMultiHintCount(integral);
			Close();
			DialogController.instance.CloseCurrentDialog();
		}

		GDLog.BQRewardItem(GDBQ_RewardType.dailyReward, integralId, integral);
	}

	public void OnButtonClick(int num)
	{
		BetaLog.Log.Info(num);
		BetaLog.Log.Info("OnButtonClick.num = " + num);
		var curtime = System.DateTime.Now;
		CPlayerPrefs.SetString("DailyRewardTime", curtime.ToString());
		AppFacade.Instance.GetLocalNotificationManager().SendAnswerNotification();
		// Concatenates year, month and day, with month and day padded to two digits, e.g. month 3
		// becomes "03".
		var nowDate = System.Convert.ToString(System.DateTime.Now.Year) + System.Convert.ToString(System.DateTime.Now.Month).PadLeft(2, '0') +
		              System.Convert.ToString(System.DateTime.Now.Day).PadLeft(2, '0');
		PlayerPrefs.SetString("newbiesTime", nowDate);
		PlayerPrefs.SetInt("isShowSign", 0);
		var boxNum = "Box_" + num;
		animObject.GetComponent<Animator>().Play(boxNum);
		// Invoke finds these methods by name, so renaming PlayAnimSound or ShowOkButton stops the
		// sound or keeps OK locked.
		Invoke("PlayAnimSound", 1f);
		Invoke("ShowOkButton", 2f);
	}

	void PlayAnimSound()
	{
		GDAudio.PlaySound("Word Garden_reward");
	}

	void ShowOkButton()
	{
		canClickOk = true;
	}
}
