/// <summary>
/// Callback signatures for ad results and for purchase results with a code.
/// </summary>
public delegate void GDAdCallback(bool result, bool error);

public delegate void GDPurchaseCallback(bool isSuccess, int code);
