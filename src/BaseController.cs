/*
 * Base MonoBehaviour that calls CPlayerPrefs.useRijndael(true) in Awake, and calls
 * CPlayerPrefs.Save at Start and on every application pause or resume.
 */
using UnityEngine;

public class BaseController : MonoBehaviour
{
    public GameObject[] donotDestroyOnLoad;
    public string sceneName;

    protected virtual void Awake()
    {
        CPlayerPrefs.useRijndael(true);
    }

    protected virtual void Start()
    {
        CPlayerPrefs.Save();
    }

    public virtual void ReActive() { }


    public virtual void CloseNeedDo() { }


    public virtual void OnApplicationPause(bool pause)
    {
        CPlayerPrefs.Save();
    }
}
