/*
 * Row and column pair, fixed by its constructor; neither value is readable from outside.
 */
using UnityEngine;

public struct Pos
{
    private int row;
    private int col;

    public Pos(int _row,int _col)
    {
        row = _row;
        col = _col;
    }
}
