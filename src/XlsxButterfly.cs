/*
 * One butterfly table row, stored by GDData under its two-digit id.
 */
using UnityEngine;
using Newtonsoft.Json;

public class XlsxButterfly {
    public int Butterfly_Id;
    public int Add_Collect;
    public int Add_Move;
    public int Add_Coins;
    public int Add_Hints;
}
