/*
 * One config table row. GDData maps key_name to value.
 */
using UnityEngine;
using Newtonsoft.Json;

public class XlsxConfig {
    public int key;
    public int value;
    public string key_name;
}
