/// <summary>
/// Tells the player, after a scene change, that a cloud save further than this device's was found;
/// ShowChooseDialog opens the choice between the two.
/// </summary>
public class TipSyncDataChooseDialog : Dialog
{
    public void ShowChooseDialog()
    {
        AppFacade.Instance.GetDataSyncManager().ShowCacheWebDataChoose();
    }
}
