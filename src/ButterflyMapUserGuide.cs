/*
 * Shows one-time tutorial overlays on the butterfly map when dispatcher events arrive, and records
 * in player prefs which ones have appeared. Start creates the shared data object if needed and
 * subscribes four handlers, which OnDestroy removes again. The lose, buy-life and gift-claim
 * handlers each act only while their saved flag is false, and set it before showing their guide.
 * The to-map guide shows on every event and only counts its showings. Either CloseGuide overload
 * hides every child of this object and resets LifePart's canvas sorting order to 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using EventUtil;

public class ButterflyMapUserGuide : MonoBehaviour
{
	/// <summary>
	/// Static, so the saved flags are read from prefs once per run and shared by every instance,
	/// including ones created after a scene reload.
	/// </summary>
	static ButterflyMapUserGuideData Data = null;

	public const string ButterflyGameLose = "ButterflyGameLose";
	public const string BuyLifeDisplay = "BuyLifeDisplay";
	public const string BoxGiftClaimed = "BoxGiftClaimed";
	public const string ButterflyToMapGuide = "ButterflyToMapGuide";

	public GameObject LifePart, BackBtnPart, mask, ReduceLifeGuide, BuyLifeGuide, ClaimGiftGuide, ToMapGuide;

	public GiftShowDialog giftBoxDialog;

	// Use this for initialization
	void Start () {
		if (Data == null) {
			Data = new ButterflyMapUserGuideData ();
		}
		// These four subscriptions pair with the four removals in OnDestroy; a handler added here
		// without its removal would stay registered after this object is destroyed.
		EventDispatcher.AddEventListener (ButterflyGameLose, OnButterflyGameLose);
		EventDispatcher.AddEventListener<BuyLifeDialog> (BuyLifeDisplay, OnBuyLifeDisplay);
		EventDispatcher.AddEventListener (BoxGiftClaimed, OnBoxGiftClaimed);
		EventDispatcher.AddEventListener (ButterflyToMapGuide, ToMapBtuGuide);
	}

	void OnDestroy() {
		EventDispatcher.RemoveEventListener (ButterflyGameLose, OnButterflyGameLose);
		EventDispatcher.RemoveEventListener<BuyLifeDialog> (BuyLifeDisplay, OnBuyLifeDisplay);
		EventDispatcher.RemoveEventListener (BoxGiftClaimed, OnBoxGiftClaimed);
		EventDispatcher.RemoveEventListener (ButterflyToMapGuide, ToMapBtuGuide);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void ToMapBtuGuide()
	{
		// The ++ reads the stored count through the getter, adds one and writes it back to prefs;
		// nothing here checks the count, so this guide appears on every event.
		Data.ToMapGuideShown++;

		ToMapGuide.SetActive(true);
		mask.SetActive(true);

		// Assigns UIDepth order 223, the same value OnButterflyGameLose uses for LifePart when its
		// guide is shown.
		ChangeLifePartSort (BackBtnPart, 223);
		HighlightLifePart (ToMapGuide, true);
		ButterflyMapBack bb = BackBtnPart.GetComponent<ButterflyMapBack> ();
		// A missing ButterflyMapBack compares as false under Unity's object check, so its ani
		// component is only enabled when the component exists.
		if (bb) {
			bb.ani.enabled = true;
		}
	}

	void OnBoxGiftClaimed()
	{
		// The flag is set first, and its setter writes it to prefs, so this guide appears once
		// across sessions.
		if (!Data.ClaimGiftGuideShown) {
			Data.ClaimGiftGuideShown = true;

			ClaimGiftGuide.SetActive (true);
			// Unlike the other guides, this one turns the mask off rather than on.
			mask.SetActive (false);
		}
	}

	void OnBuyLifeDisplay(BuyLifeDialog dlg)
	{
		if (!Data.BuyLifeGuideShown) {
			Data.BuyLifeGuideShown = true;

			BuyLifeGuide.SetActive (true);
			mask.SetActive (true);

			// Requires a child named "Board" with a RectTransform; beginY is the board's lower
			// edge when its pivot is centred.
			RectTransform board = BuyLifeGuide.transform.Find ("Board").gameObject.GetComponent<RectTransform>();
			float beginY = board.localPosition.y - 0.5f * board.rect.height;
			float offset = BuyLifeGuide.GetComponent<RectTransform> ().rect.height * 0.5f;
			// Example: guide height 1000 gives offset 500; board y -450 and height 200 give beginY
			// -550, so the board moves up 550-500+10 = 60 and its lower edge sits 10 units above
			// the guide's lower edge.
			if (-beginY > offset) {
				board.localPosition += new Vector3 (0, -beginY - offset + 10, 0);

				Transform arrow = BuyLifeGuide.transform.Find ("arrowImage");
				if (arrow != null) {
					arrow.gameObject.SetActive (false);
				}
			}

			EventDispatcher.TriggerEvent(GlobalEvents.HideBanner);
		}
	}

	void OnButterflyGameLose()
	{
		if (!Data.ReduceLifeGuideShown) {
			Data.ReduceLifeGuideShown = true;

			ReduceLifeGuide.SetActive (true);
			mask.SetActive (true);
			ChangeLifePartSort (LifePart, 223);
			HighlightLifePart (LifePart, true);
		}
	}

	public void CloseGuide()
	{
		// Only this overload also turns off LifePart's shadows and outlines; the int overload
		// leaves them as they are.
		HighlightLifePart (LifePart, false);
		LifePart.GetComponent<Canvas> ().sortingOrder = 1;
		// Hides every direct child of this object, not only the guide that was opened.
		for (int i = 0, imax = gameObject.transform.childCount; i < imax; i++) {
			gameObject.transform.GetChild (i).gameObject.SetActive (false);
		}
	}

	public void CloseGuide(int kind)
	{
		LifePart.GetComponent<Canvas> ().sortingOrder = 1;
		for (int i = 0, imax = gameObject.transform.childCount; i < imax; i++) {
			gameObject.transform.GetChild (i).gameObject.SetActive (false);
		}
		// Only kind 2 also closes the gift dialog, and only when one is assigned.
		if (kind == 2 && giftBoxDialog != null) {
			giftBoxDialog.Close ();
		}
	}

	void ChangeLifePartSort(GameObject ob, int order)
	{
		// Adds a UIDepth only when one is missing, so repeated calls reuse the same component.
		UIDepth ud = ob.GetComponent<UIDepth> ();
		if (ud == null) {
			ud = ob.AddComponent<UIDepth> ();
		}
		ud.order = order;
	}

	void HighlightLifePart(GameObject ob, bool highlight)
	{
		// GetComponentsInChildren includes the object itself but skips inactive children; Outline
		// derives from Shadow, so outlines are switched in this pass and then set again to the
		// same value below.
		Shadow[] shadows = ob.GetComponentsInChildren<Shadow> ();
		if (shadows != null) {
			foreach (var item in shadows) {
				item.enabled = highlight;
			}
		}
		Outline[] outlines = ob.GetComponentsInChildren<Outline> ();
		if (outlines != null) {
			foreach (var item in outlines) {
				item.enabled = highlight;
			}
		}
	}
}

/// <summary>
/// Caches four prefs values at construction, and each setter writes its new value straight back to
/// prefs.
/// </summary>
class ButterflyMapUserGuideData
{
	private bool m_ReduceLifeGuideShown;
	private bool m_BuyLifeGuideShown;
	private bool m_ClaimGiftGuideShown;
	private int m_ToMapGuideShown;

	public ButterflyMapUserGuideData()
	{
		m_ReduceLifeGuideShown = UPlayerPrefs.GetBool ("ReduceLifeGuideShown", false);
		m_BuyLifeGuideShown = UPlayerPrefs.GetBool ("BuyLifeGuideShown", false);
		m_ClaimGiftGuideShown = UPlayerPrefs.GetBool ("ClaimGiftGuideShown", false);
		m_ToMapGuideShown = UPlayerPrefs.GetInt("ButterflyToMapGuideShown"	, 0);
	}

	public bool ReduceLifeGuideShown
	{
		get { return m_ReduceLifeGuideShown; }
		set { 
			m_ReduceLifeGuideShown = value;
			UPlayerPrefs.SetBool ("ReduceLifeGuideShown", m_ReduceLifeGuideShown);
		}
	}

	public bool BuyLifeGuideShown
	{
		get { return m_BuyLifeGuideShown; }
		set { 
			m_BuyLifeGuideShown = value;
			UPlayerPrefs.SetBool ("BuyLifeGuideShown", m_BuyLifeGuideShown);
		}
	}

	public bool ClaimGiftGuideShown
	{
		get { return m_ClaimGiftGuideShown; }
		set { 
			m_ClaimGiftGuideShown = value;
			UPlayerPrefs.SetBool ("ClaimGiftGuideShown", m_ClaimGiftGuideShown);
		}
	}

	public int ToMapGuideShown
	{
		// Reads the stored count directly rather than the cached field, so each ++ starts from the
		// value in prefs.
		get { return UPlayerPrefs.GetInt("ButterflyToMapGuideShown"	, 0); }
		set { 
			m_ToMapGuideShown = value;
			UPlayerPrefs.SetInt ("ButterflyToMapGuideShown", m_ToMapGuideShown);
		}
	}
}
