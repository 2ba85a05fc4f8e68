/*
 * Shows a hint's sale panel with the price and a countdown, polling the owning HintBase's
 * CheckHintHalf every 30 frames while enabled. The hint decides whether the panel shows.
 * HideHintHalf disables this component, so polling stops until a hint enables it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintHalfComp : MonoBehaviour {

	[Header("Hint半价组件")]
	public Text coinCost;
	public Text hintHalfTime;
	public GameObject hintHalfObject;

	public int hintCost=50;

    public HintBase _hintBase;
    /// <summary>
    /// Starts at 30 so the first Update after enabling refreshes the timer at once.
    /// </summary>
    int framecount = 30;
    private void Update()
    {
        if (framecount >= 30)
        {
            framecount = 0;
            SetHintTime();
        }
        framecount++;
    }
    public void SetHintTime()
    {
        System.TimeSpan time = _hintBase.CheckHintHalf();
        hintHalfTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
    }

    public void ShowHintHalf()
	{
		coinCost.text = hintCost.ToString();
        hintHalfObject.SetActive (true);
	}
	public void HideHintHalf()
	{
		coinCost.text = hintCost.ToString();
        hintHalfObject.SetActive(false);
        this.enabled = false;
	}
}
