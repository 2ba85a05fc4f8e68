/*
 * Serializable base record of a puzzle level's fields, extended by the classic and daily level
 * types.
 */
using System;

[Serializable]
public class GameLevel
{
    /// <summary>
    /// 当前游戏所闯过的关卡
    /// </summary>
    public int index;
    /// <summary>
    /// 游戏关卡构成单词的字符数组 9宫格
    /// </summary>
    public string word;
    /// <summary>
    /// 主单词
    /// </summary>
    public string answers;
    /// <summary>
    /// 制图单词
    /// </summary>
    public string answerLayout;
}
