/*
 * Keeps the classic word bank in step with the game's language: after a language switch or a new
 * server config, the cached library is dropped so the next read loads the current one.
 */
using UnityEngine;

public class UpdateWordBankManager : MonoBehaviour
{
    public void CheckWordBankNeedUpdate()
    {
        AppFacade.Instance.GetDataManager().WordData.wordLib = null;
    }
}
