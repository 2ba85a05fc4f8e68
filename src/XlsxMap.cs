/*
 * One map table row, stored by GDData under its chapter number.
 */
using UnityEngine;
using Newtonsoft.Json;

public class XlsxMap {
    public int chapter;
    public int start_level;
    public int end_level;
    public int level_num;
    public string reward;
}
