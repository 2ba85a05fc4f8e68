/// <summary>
/// Has no behaviour yet; ShowChooseDialog is empty.
/// </summary>
public class TipSyncDataChooseDialog : Dialog
{
    public void ShowChooseDialog()
    {
    }
}
