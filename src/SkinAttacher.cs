/*
 * Holds per-component skin settings edited in the Inspector: a prefab name, exposed as an empty
 * string rather than null, and whether a GameObject should be created.
 */
using UnityEngine;

public class SkinAttacher : MonoBehaviour
{
    [SerializeField]
    private string m_prefabName = null;
    public string PrefabName
    {
        get
        {
            if (m_prefabName == null)
            {
                m_prefabName = string.Empty;
            }
            return m_prefabName;
        }
    }

    [SerializeField]
    private bool m_needCreateGameObj = true;
    public bool NeedCreateGameObj
    {
        get
        {
            return m_needCreateGameObj;
        }
    }
}
