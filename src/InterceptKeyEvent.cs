/*
 * Registers onBackPressed with the KeyEventManager at priority hppp for as long as this object
 * exists, and removes it in OnDestroy. The listener always returns true.
 */
using UnityEngine;

public class InterceptKeyEvent : MonoBehaviour {
    void Start(){
        AppFacade.Instance.GetKeyEventManager().AddBackPressListener(KeyEventManager.Priority.hppp, this.onBackPressed);
    }

    void OnDestroy(){
        AppFacade.Instance.GetKeyEventManager().RemoveBackPressListener(KeyEventManager.Priority.hppp, this.onBackPressed);
    }

    bool onBackPressed(){
        //直接截断，让更低的优化级不处理
        return true;
    }

    void Update(){
    }
}
