/*
 * Keeps a Text label in step with the currency balance held by the data manager. Start shows the
 * balance at once and subscribes to its change event, which OnDestroy removes. Each change
 * re-reads the balance, resizes the font and tweens the shown number up from what the label
 * displays.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

using DG.Tweening;

using UnityEngine.UI;

public class CurrencyBallance : MonoBehaviour {
    private Text selfText;

    public CurrencyBallance() { }
    /// <summary>
    /// Caches the Text component on first call so later updates skip GetComponent.
    /// </summary>
    Text GetSelfText()
    {
        if (selfText != null)
        {
            return selfText;
        }
        return selfText = GetComponent<Text>();
    }

    // Use this for initialization
    private void Start () {

        UpdateBalance(false);

        AppFacade.Instance.GetDataManager().CurrencyData.OnBalanceChanged += OnBalanceChanged;

    }
	
	void UpdateBalance (bool showAnim) {
        float delay = 0;
        if (SceneManager.GetActiveScene().name == "PlayScene" || SceneManager.GetActiveScene().name == "DailyGameScene" || SceneManager.GetActiveScene().name == "ButterFlyGameScene") {
            delay = 0.8f;
        }
        int newBalance = AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance;

        // For example 120,000 exceeds 99999 but not 999999, so it gets size 35.
        if (newBalance <= 99999)
        {
            GetSelfText().fontSize = 40;
        }
        else if (newBalance <= 999999)
        {
            GetSelfText().fontSize = 35;
        }
        else {
            GetSelfText().fontSize = 30;
        }

        if (showAnim)
        {
            Text label = GetSelfText();
            if (label != null) {
                string labelText = label.text;
                // The tween starts from the number currently in the label, so the separators added
                // by N0 are stripped before parsing.
                labelText = labelText.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, string.Empty);
                int oldBalance = int.Parse(labelText);
                DOTween.To(() => {
                    return oldBalance;
                }
                           , x => oldBalance = x
                           , newBalance
                           , 0.8f)
                .OnUpdate(() => { label.text = oldBalance.ToString("N0"); })
                .SetDelay(delay);
            }
            
        }
        else {
            gameObject.SetText(newBalance.ToString("N0"));
        }

	}

    /// <summary>
    /// The passed value is ignored, and UpdateBalance re-reads CurrentBalance instead.
    /// </summary>
    void OnBalanceChanged(int value)
    {
        UpdateBalance(true);
    }

    private void OnDestroy()
    {
        AppFacade.Instance.GetDataManager().CurrencyData.OnBalanceChanged -= OnBalanceChanged;
    }
}
