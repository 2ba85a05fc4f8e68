/*
 * Shows what an opened gift box contains. ShowGift turns a dictionary of gift type to count into
 * icon instances, places the first two in GiftContainer, switches between normal and last-box art,
 * and starts ShowBoxAni. The coroutine plays the open animation, reveals a star, scales in a one-
 * or two-item background, and sets isAniFinished only about 2.6 s later. closeReward ignores taps
 * until then, closes through Dialog.Close, and only then grants every entry through
 * CUtils.ActivitysRewardGifts. Rewards are therefore credited on close, not when they are shown.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HalloweenRewardDialog : Dialog
{
	public GameObject IconNumPrefab;
	public GameObject IconSalePrefab;

	public Sprite GiftCoins;
	public Sprite GiftHint1;
	public Sprite GiftHint2;
	public Sprite GiftHint3;

	public GameObject GiftBox1;
	public GameObject GiftBox2;
	public GameObject GiftBoxLast1;
	public GameObject GiftBoxLast2;
	public Animator GiftBoxOpenAni;
	public GameObject GiftBoxStar;
	public GameObject GiftBoxLastStar;

	public GameObject giftBgOne;
	public GameObject giftBgTwo;
	public GameObject[] GiftContainer;
	public Text titleText;
	public Text contentText;
	public Text buttonText;

	private bool isAniFinished;
	/// <summary>
	/// Kept from ShowGift so that closeReward grants exactly the rewards that were displayed.
	/// </summary>
	private Dictionary<int, int> rewardGift;

	// Use this for initialization
	void Start () {}

	public void ShowGift(Dictionary<int, int> _gifts, bool isLast)
	{
		// Reset so that taps during the new opening animation cannot close the dialog.
		isAniFinished = false;
		contentText.gameObject.SetActive(false);
		rewardGift = _gifts;
		List<GameObject> giftObjects = new List<GameObject>();
		// The order in which the dictionary yields its keys decides which two icons receive
		// containers.
		foreach (int giftType in rewardGift.Keys)
		{
			// Types 0–3 and 5–7 each create one icon; types 2, 5 and 7 use the sale prefab. Type 4
			// and unlisted types create nothing, but closeReward still grants them.
			switch (giftType)
			{
				case 0: //金币
					GameObject objectCoin = Instantiate(IconNumPrefab);
					objectCoin.GetComponent<DailySignChildGift>().SetIcon(GiftCoins);
					objectCoin.GetComponent<DailySignChildGift>().SetCount(rewardGift[giftType]);
					giftObjects.Add(objectCoin);
					break;
				case 1: //1:变色
					GameObject objectHint1Forever = Instantiate(IconNumPrefab);
					// Type 1 uses the GiftHint2 sprite with the plain number prefab, and type 2
					// uses the same sprite with the sale prefab.
					objectHint1Forever.GetComponent<DailySignChildGift>().SetIcon(GiftHint2);
					objectHint1Forever.GetComponent<DailySignChildGift>().SetCount(rewardGift[giftType]);
					giftObjects.Add(objectHint1Forever);
					break;
                case 2: //2:变色限时
					GameObject objectHint2Forever = Instantiate(IconSalePrefab);
					objectHint2Forever.GetComponent<DailySignChildGift>().SetIcon(GiftHint2);
					objectHint2Forever.GetComponent<DailySignChildGift>().SetCount(rewardGift[giftType]);
					giftObjects.Add(objectHint2Forever);
					break;
				case 3://3: 十字
					GameObject objectHint3Forever = Instantiate(IconNumPrefab);
					objectHint3Forever.GetComponent<DailySignChildGift>().SetIcon(GiftHint3);
					objectHint3Forever.GetComponent<DailySignChildGift>().SetCount(rewardGift[giftType]);
					giftObjects.Add(objectHint3Forever);
					break;
                case 4:
                    break;
                case 5://十字限时
                    GameObject objectHint3Sale = Instantiate(IconSalePrefab);
                    objectHint3Sale.GetComponent<DailySignChildGift>().SetIcon(GiftHint3);
                    objectHint3Sale.GetComponent<DailySignChildGift>().SetCount(rewardGift[giftType]);
                    giftObjects.Add(objectHint3Sale);
                    break;
                case 6:  //6: 红气泡
                    GameObject objectHint4Forever = Instantiate(IconNumPrefab);
                    objectHint4Forever.GetComponent<DailySignChildGift>().SetIcon(GiftHint1);
                    objectHint4Forever.GetComponent<DailySignChildGift>().SetCount(rewardGift[giftType]);
                    giftObjects.Add(objectHint4Forever);
                    break;
                case 7://红气泡限时
                    GameObject objectHint4Sale = Instantiate(IconSalePrefab);
                    objectHint4Sale.GetComponent<DailySignChildGift>().SetIcon(GiftHint1);
                    objectHint4Sale.GetComponent<DailySignChildGift>().SetCount(rewardGift[giftType]);
                    giftObjects.Add(objectHint4Sale);
                    break;

			}
		}
		// Only two containers exist, so any icons beyond the first two are destroyed.
		if (giftObjects.Count > 0)
			giftObjects[0].GetComponent<Transform>().SetParent(GiftContainer[0].GetComponent<Transform>(), false);
		if (giftObjects.Count > 1)
			giftObjects[1].GetComponent<Transform>().SetParent(GiftContainer[1].GetComponent<Transform>(), false);
		for (int i = 2; i < giftObjects.Count; i++)
			Destroy(giftObjects[i]);
		// isLast picks the last-box art; otherwise the normal boxes show. In both cases the other
		// pair is hidden.
		if (isLast)
		{
			GiftBox1.SetActive(false);
			GiftBox2.SetActive(false);
			GiftBoxLast1.SetActive(true);
			GiftBoxLast2.SetActive(true);
		}
		else
		{
			GiftBox1.SetActive(true);
			GiftBox2.SetActive(true);
			GiftBoxLast1.SetActive(false);
			GiftBoxLast2.SetActive(false);
		}
		// Both stars are hidden here so that ShowBoxAni can reveal only the one that matches
		// isLast.
		GiftBoxStar.SetActive(false);
		GiftBoxLastStar.SetActive(false);
		this.Show();
		// The number of icons created decides which background is shown.
		StartCoroutine(ShowBoxAni(isLast, giftObjects.Count));
	}
	private IEnumerator ShowBoxAni(bool isLast, int giftCount)
	{
		// Timeline: 0.5 s until the open animator is enabled and the star shows, another 1 s until
		// the background scales in, then 1.1 s more before closing is allowed. That is 2.6 s in
		// total.
		yield return new WaitForSeconds(0.5f);
		GiftBoxOpenAni.enabled = true;
		if (isLast)
		{
			GiftBoxLastStar.SetActive(true);
		}
		else
		{
			GiftBoxStar.SetActive(true);
		}
		yield return new WaitForSeconds(1f);
		// The count includes destroyed extras. Three icons, or zero, therefore show neither
		// background, only the containers.
		if (giftCount == 1 && giftBgOne != null)
		{
			giftBgOne.transform.localScale = Vector3.zero;
			giftBgOne.SetActive(true);
			giftBgOne.transform.DOScale (Vector3.one, 0.5f);
		}
		else if (giftCount == 2 && giftBgTwo != null)
		{
			giftBgTwo.transform.localScale = Vector3.zero;
			giftBgTwo.SetActive(true);
            giftBgTwo.transform.DOScale(Vector3.one, 0.5f);
		}
        yield return new WaitForSeconds(0.1f);
		yield return new WaitForSeconds(1f);
		isAniFinished = true;
	}
	public void closeReward()
	{
		if(!isAniFinished)
		{
			return;
		}
		// Cleared before closing, so a second tap during the close cannot grant the rewards twice.
		isAniFinished = false;
            base.Close();
        foreach (int giftType in rewardGift.Keys)
		{
			// Grants every dictionary entry, including types that had no icon or whose icon was
			// destroyed.
			CUtils.ActivitysRewardGifts(giftType, rewardGift[giftType], PropStatisticsData.RewardLocation.halloween_reward);

		}

	}
	// Update is called once per frame
	void Update () {}
}
