/*
 * Base for map side panels: keeps the MapSidebar it is given and offers empty virtual Start and
 * OnDestroy hooks.
 */
using UnityEngine;
using Com.BDFramework.BeatyEliminate;

public class BasePanel : MonoBehaviour {

    private MapSidebar Mapsidebar;
    public virtual void Start()
    {
    }

    public virtual void SetNecessaryElement(MapSidebar mapsidebar)
    {
        Mapsidebar = mapsidebar;
    }

    protected virtual void OnDestroy()
    {
    }
}
