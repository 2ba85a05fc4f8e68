/*
 * Logging helpers that prefix each message with a category tag and write it to the Unity console
 * after an "AAA" marker. For example, Print("x") logs "AAA (GD) x".
 */
using UnityEngine;

public class GDDebug {
    static void NativePrint (string msg, Color col) {

        Debug.Log ($"AAA {msg}");
    }
    public static void Print (string msg) {
        NativePrint ("(GD) " + msg, Color.white);
    }
    public static void PrintWarning (string msg) {
        NativePrint ("(GDWarning) " + msg, Color.yellow);
    }

    public static void PrintLog (string msg) {
        NativePrint ("(GDLog) " + msg, Color.blue);
    }

    public static void PrintUserLayer (string msg) {
        NativePrint ("(GDUserLayer) " + msg, Color.blue);
    }
    public static void PrintBQ (string msg) {
        NativePrint ("(GDBQ) " + msg, Color.blue);
    }
}
