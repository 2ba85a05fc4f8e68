/*
 * Draws a daily reward by weight from the Resources text asset Data/dailyreward, shows its count
 * and icon in objects found by path, and grants it when OK is tapped.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardWinDialog : Dialog
{
	public Button ButtonOk;

	public Text signCountText;
	public Image signCountImage;
	public Sprite[] Sprites;

	private int integral; //存储抽取出来的奖励积分
	private int integralId; //存储抽取出来的奖励Id

	private int total = 0;
	private int total1 = 0;
	private int follow = 0;

	//读取
	private LitJson.JsonData jd;

	public static LitJson.JsonData myJson;

	static System.Random random = new System.Random();

	/// <summary>
	/// Finds the text and icon by hierarchy path, replacing any Inspector values; GameObject.Find
	/// returns only active objects, so both must be active when Awake runs.
	/// </summary>
	void Awake()
	{
		signCountText = GameObject.Find("GiftBoxlightani/Text").GetComponent<Text>();
		signCountImage = GameObject.Find("GiftBoxlightani/Gift").GetComponent<Image>();
	}

	protected override void Start()
	{
		base.Start();
		setBtn();
		readSignCount();
	}

	private void readSignCount()
	{
		string strReadJson = Resources.Load<TextAsset>("Data/dailyreward").text;
		jd = LitJson.JsonMapper.ToObject(strReadJson);
		// The table (GDData's too) holds each reward as the text of its [id, count] list.
		for (int i = 0; i < jd.Count; i++) jd[i]["reward"] = LitJson.JsonMapper.ToObject(jd[i]["reward"].ToString());


		// follow runs from 1 to 1199. With weights 100, 200, 300, follow 50 is below entry 0's
		// weight and takes entry 0. Follow 100 or 150 reaches the running sum of 100 and stays
		// within 300, so it takes entry 1.
		follow = random.Next(1, 1200);
		Debug.Log("随机数：" + follow);
		for (int i = 0; i + 1 < jd.Count; i++)
		{
			total += int.Parse(jd[i]["per"].ToString());
			total1 = int.Parse(jd[i + 1]["per"].ToString());
			if (follow >= total)
			{
				if (follow <= total + total1)
				{
					Debug.Log("id:" + int.Parse(jd[i + 1]["id"].ToString()));
					Debug.Log("reward:" + int.Parse(jd[i + 1]["reward"][1].ToString()));

					integral = (int) jd[i + 1]["reward"][1];
					integralId = (int) jd[i + 1]["reward"][0];
					signCountText.text = "×" + integral;

					// Only the coin id turns GiftBGpar on; each of the other three ids hides it.
					if (integralId == 30101)
					{
						GameObject.Find("GiftBoxlightani/GiftBGpar").SetActive(true);
						signCountImage.sprite = Sprites[0];
					}
					else if (integralId == 30201)
					{
						GameObject.Find("GiftBoxlightani/GiftBGpar").SetActive(false);
						signCountImage.sprite = Sprites[3];
					}
					else if (integralId == 30301)
					{
						GameObject.Find("GiftBoxlightani/GiftBGpar").SetActive(false);
						signCountImage.sprite = Sprites[2];
					}
					else if (integralId == 30401)
					{
						GameObject.Find("GiftBoxlightani/GiftBGpar").SetActive(false);
						signCountImage.sprite = Sprites[1];
					}
				}
			}
			else if (int.Parse(jd[0]["per"].ToString()) > follow)
			{
				integral = (int) jd[0]["reward"][1];
				integralId = (int) jd[0]["reward"][0];
				signCountText.text = "×" + (int) jd[0]["reward"][1];
				GameObject.Find("GiftBoxlightani/GiftBGpar").SetActive(true);
				signCountImage.sprite = Sprites[0];
			}
		}
	}

	private void setBtn()
	{
		if (ButtonOk != null)
		{
			ButtonOk.onClick.AddListener(delegate
			{
				// The dialog closes before the reward is granted, and a second tap while it closes
				// grants nothing. If no entry matched, integralId is 0 and nothing is granted.
				ButtonOk.interactable = false;
				Close();
				DialogController.instance.CloseCurrentDialog();
				//名利=30101，闪电提示=30201，定位提示=30301，多重提示=30401
				if (integralId == 30101)
				{
					AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(integral);
				}
				else if (integralId == 30201)
				{
					AppFacade.Instance.GetDataManager().SkillData.AddNormalHintCount(integral);
				}
				else if (integralId == 30301)
				{
					AppFacade.Instance.GetDataManager().SkillData.AddSpecificHintCount(integral);
				}
				else if (integralId == 30401)
				{
					AppFacade.Instance.GetDataManager().SkillData.AddMultiHintCount(integral);
				}
			});
		}
	}
}
