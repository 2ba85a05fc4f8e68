/*
 * Placement of one answer in the grid: the row and column of its first letter, and
 * isHorizontal 1 for a word that runs to the right, 0 for one that runs down.
 */
using System;

[Serializable]
public class AnswerInfo
{
    public string word;
    public int firstLetterRow;
    public int firstLetterCol;
    public int isHorizontal;
}
