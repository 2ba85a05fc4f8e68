/*
 * Base of the dialogs that sell: each builds its offers in Init once the dialog starts, shows its
 * own loading state while a purchase runs, and its close button (and the back key) is locked
 * while the store handles a purchase; a refused purchase unlocks it.
 */
using UnityEngine.UI;

public abstract class ShopBaseDialog : Dialog
{
    public Button closeButton;

    protected override void Start()
    {
        base.Start();
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.PurchaseFailed, OnPurchaseFailed);
        Init();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.PurchaseFailed, OnPurchaseFailed);
    }

    /// <summary>
    /// A purchase the store refused ends the loading state and unlocks closing again.
    /// </summary>
    private void OnPurchaseFailed()
    {
        StopLoading();
        SetCloseButtonCanClick();
    }

    /// <summary>
    /// A shop that goes out of sight stops its loading state.
    /// </summary>
    protected virtual void OnDisable()
    {
        StopLoading();
    }

    protected abstract void Init();

    public abstract void StartLoading();

    public abstract void StopLoading();

    public void SetCloseButtonCanClick()
    {
        closeButton.interactable = true;
        canClose = true;
    }

    public void CloseInteractable()
    {
        closeButton.interactable = false;
        canClose = false;
    }
}
