/*
 * One tutorial hint of a scene. GuideController finds the guides by type: Show displays its
 * content unless the player has done it before, Done hides it and remembers that it was done.
 */
using UnityEngine;

public class Guide : MonoBehaviour
{
    public enum Type
    {
    }

    public Type type;
    public GameObject content;

    private string DoneKey
    {
        get { return "guide_done_" + type; }
    }

    public void Show()
    {
        content.SetActive(!CPlayerPrefs.GetBool(DoneKey, false));
    }

    public void Done()
    {
        content.SetActive(false);
        CPlayerPrefs.SetBool(DoneKey, true);
    }
}
