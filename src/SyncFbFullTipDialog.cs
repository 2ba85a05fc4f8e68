/// <summary>
/// Tells the player, once, that the cloud saves this Facebook account may bind are used up
/// (DataSyncManager.SyncData, when the server answers is_fb_bind_full).
/// </summary>
public class SyncFbFullTipDialog : Dialog
{
}
