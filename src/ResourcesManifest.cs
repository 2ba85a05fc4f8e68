/*
 * Wraps a resource manifest together with three de-duplicated lists of file names to download,
 * update and remove. It also offers static helpers that move objects to and from JSON text or
 * files with Newtonsoft.Json. Load and Save pass the wrapped data to XUtils, and IsNewVersion
 * compares the versions of two wrapped manifests. Each static helper logs any exception and
 * returns false instead of throwing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;
using System.Text;
using System;
using System.Linq;
using BetaLog;

public class ResourcesManifest
{
    private JsResourceManifestData m_Data;
    private List<string> m_DownloadFiles;
    private List<string> m_RemoveFiles;
    private List<string> m_UpdateFiles;

    public ResourcesManifest()
    {
        m_DownloadFiles = new List<string>();
        m_UpdateFiles = new List<string>();
        m_RemoveFiles = new List<string>();
    }

    public ResourcesManifest(JsResourceManifestData data)
    {
        m_Data = data;
        m_DownloadFiles = new List<string>();
        m_UpdateFiles = new List<string>();
        m_RemoveFiles = new List<string>();
    }

    public JsResourceManifestData Data
    {
        set { m_Data = value; }
        get { return m_Data; }
    }

    /// <summary>
    /// The getter creates a new empty list when null was assigned; RemoveFiles and UpdateFiles work
    /// the same way.
    /// </summary>
    public List<string> DownloadFiles
    {
        set { m_DownloadFiles = value; }
        get
        {
            if (m_DownloadFiles == null)
            {
                m_DownloadFiles = new List<string>();
            }
            return m_DownloadFiles;
        }
    }

    public List<string> RemoveFiles
    {
        set { m_RemoveFiles = value; }
        get
        {
            if (m_RemoveFiles == null)
            {
                m_RemoveFiles = new List<string>();
            }
            return m_RemoveFiles;
        }
    }

    public List<string> UpdateFiles
    {
        set { m_UpdateFiles = value; }
        get
        {
            if (m_UpdateFiles == null)
            {
                m_UpdateFiles = new List<string>();
            }
            return m_UpdateFiles;
        }
    }

	public bool Load(string file_name)
	{
        return XUtils.ReadFromFile<JsResourceManifestData>(ref m_Data, file_name);
	}

	public bool Save(string file_name)
	{
		return XUtils.WriteToFile(m_Data, file_name);
	}

    /// <summary>
    /// A name already in the list is skipped, which keeps the list free of duplicates; the check is
    /// a linear Contains scan.
    /// </summary>
    public void AddUpdateFile(string fileName)
    {
        if (!m_UpdateFiles.Contains(fileName))
        {
            m_UpdateFiles.Add(fileName);
        }
    }

    public void AddDownloadFile(string fileName)
    {
        if (!m_DownloadFiles.Contains(fileName))
        {
            m_DownloadFiles.Add(fileName);
        }
    }

    public void AddRemoveFile(string fileName)
    {
        if (!m_RemoveFiles.Contains(fileName))
        {
            m_RemoveFiles.Add(fileName);
        }
    }
		
    /// <summary>
    /// Returns true only when both sides hold data and this version is strictly greater. Version 5
    /// against 4 gives true, and 4 against 4 gives false. The other manifest itself must not be
    /// null.
    /// </summary>
    public bool IsNewVersion(ResourcesManifest other)
    {
        if (m_Data == null || other.m_Data == null)
        {
            return false;
        }
        if (m_Data.Version > other.m_Data.Version)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// An empty name returns false. A missing file leaves the text null, which ReadFromString
    /// rejects, so data keeps its earlier value whenever false is returned.
    /// </summary>
    public static bool ReadFromFile<T>(ref T data, string fileName) where T : class
    {
        try
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                string text = null;
                if (File.Exists(fileName))
                {
                    text = File.ReadAllText(fileName);
                }
                return ReadFromString<T>(ref data, text);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.Message, null);
        }
        return false;
    }

    public static bool ReadFromString<T>(ref T data, string str) where T : class
    {
        try
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            
            // data is assigned only after deserialization succeeds, so a parse error leaves the
            // caller's object as it was.
            data = JsonConvert.DeserializeObject<T>(str);
            return true;
        }
        catch (Exception ex)
        {
            Log.Error(ex.Message, null);
        }
        return false;
    }

    public static bool WriteToFile(object json, string file_name)
    {
        try
        {
            string str;
            if (WriteToString(json, out str))
            {
                // The target directory is created first, so a file can be written into a folder
                // that does not exist yet. Nothing is written if serialization fails.
                Directory.CreateDirectory(Path.GetDirectoryName(file_name));
                File.WriteAllText(file_name, str, Encoding.UTF8);
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            Log.Error(ex.Message, null);
        }
        return false;
    }

    public static bool WriteToString(object json, out string str)
    {
        // str is set to null up front so that it has a value on the failure path, as an out
        // parameter must.
        str = null;
        try
        {
            str = JsonConvert.SerializeObject(json);
            return true;
        }
        catch (Exception ex)
        {
            Log.Error(ex.Message, null);
        }
        return false;
    }

}
