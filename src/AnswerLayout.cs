/*
 * Crossword layout of a level, read from the level's JSON: the grid size and, per answer, where its
 * first letter sits and its direction. Crossing answers name the same cell for their shared letter.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AnswerLayout
{
    public int row;
    public int col;
    public List<AnswerInfo> answers = new List<AnswerInfo>();

    /// <summary>
    /// The placement of word, or null when the layout does not hold it.
    /// </summary>
    public AnswerInfo GetAnswerInfo(string word)
    {
        return answers.Find(a => a.word == word);
    }
}
