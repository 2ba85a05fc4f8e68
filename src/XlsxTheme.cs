/*
 * One theme table row. GDData keeps only rows with a nonzero unityId, keyed by id.
 */
using UnityEngine;
using Newtonsoft.Json;

public class XlsxTheme {
    public int id;
    public string name;
    public int open_level;
    public int price;
    public int unityId;
    public string music;
}
