/*
 * Plain serializable holders: StateFunc keeps enter, per-update and exit callbacks, with the
 * update callback given a time delta, and StateParam carries one bool, int, float and vector
 * value.
 */
using UnityEngine;

[System.Serializable]
public class StateFunc
{
    public delegate void EnterFunc();
    public delegate void UpdateFunc(float delta);
    public delegate void ExitFunc();

    public EnterFunc enterFunc;
    public UpdateFunc updateFunc;
    public ExitFunc exitFunc;
}

[System.Serializable]
public class StateParam
{
    public bool bValue;
    public int iValue;
    public float fValue;
    public Vector3 vValue;
}
