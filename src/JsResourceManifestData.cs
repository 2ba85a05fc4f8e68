/*
 * Holds a versioned manifest of asset bundles keyed by bundle name, each entry carrying a hash and
 * a byte size. Bundles are added and removed by name. The size and name queries walk the same
 * dictionary to total the sizes or list the names.
 */
using System.Collections.Generic;
using System;

public class JsResourceManifestData
{
    private uint m_Version;
    private Dictionary<string, AssetBundleInfo> m_ListBundles;

    public JsResourceManifestData()
    {
        m_ListBundles = new Dictionary<string, AssetBundleInfo>();
    }

    public JsResourceManifestData(uint _version)
    {
        m_Version = _version;
        m_ListBundles = new Dictionary<string, AssetBundleInfo>();
    }

    public uint Version
    {
        set { m_Version = value; }
        get { return m_Version; }
    }

    /// <summary>
    /// The getter creates a new empty dictionary if null was assigned, so readers going through
    /// this property never see null.
    /// </summary>
    public Dictionary<string, AssetBundleInfo> ListBundles
    {
        set { m_ListBundles = value; }
        get
        {
            if (m_ListBundles == null)
            {
                m_ListBundles = new Dictionary<string, AssetBundleInfo>();
            }
            return m_ListBundles;
        }
    }

    public void AddBundle(AssetBundleInfo bundleInfo)
    {
        // Entries are keyed by BundleName. A second bundle whose name is already present is
        // ignored, so the first entry's hash and size stay.
        if (!m_ListBundles.ContainsKey(bundleInfo.BundleName))
        {
            m_ListBundles.Add(bundleInfo.BundleName, bundleInfo);
        }
    }

    public void RemoveBundle(string bundleName)
    {
        if (m_ListBundles.ContainsKey(bundleName))
        {
            m_ListBundles.Remove(bundleName);
        }
    }

    public void Clear()
    {
        m_ListBundles.Clear();
    }

    public class AssetBundleInfo
    {
        public string BundleName;
        public string Hash;

        public long Size;

        public AssetBundleInfo(string _bundleName, string _hash, long _size)
        {
            BundleName = _bundleName;
            Hash = _hash;
            Size = _size;
        }
    }

    /// <summary>
    /// Sums each bundle's Size as a ulong. With bundles of 100 and 250 bytes this returns 350, and
    /// an empty manifest returns 0.
    /// </summary>
    public ulong GetBundlesTotalSize()
    {
        ulong size = 0;
        foreach (string assetName in m_ListBundles.Keys)
        {
            size += (ulong)m_ListBundles[assetName].Size;
        }
        return size;
    }

    public ulong[] GetBundlesSize()
    {
        List<ulong> listSize = new List<ulong>();
        foreach (string assetName in m_ListBundles.Keys)
        {
            listSize.Add((ulong)m_ListBundles[assetName].Size);
        }
        return listSize.ToArray();
    }
    
    public string[] GetBundlesName()
    {
        List<string> listName = new List<string>();
        foreach (string assetName in m_ListBundles.Keys)
        {
            listName.Add(assetName);
        }
        return listName.ToArray();
    }
}
