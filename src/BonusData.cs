/*
 * Keeps one TSTNode per word-length key and answers case-insensitive bonus-word checks by looking
 * the word up in the node for its length.
 */
using System.Collections.Generic;

//紫词汇数据;
public class BonusData
{
    public Dictionary<byte, TSTNode> WordList = new Dictionary<byte, TSTNode>();
    public BonusData()
    {
    }

    public void AddToWordList(byte length, TSTNode tNode)
    {
        // If a key is already present, the first node added for it is kept and later nodes are
        // ignored.
        if (!WordList.ContainsKey(length))
        {
            WordList.Add(length, tNode);
        }
    }
    public bool IsExitInBonusWords(string word)
    {
        word = word.ToLower();
        // The key is the length minus three, so a five-letter word is looked up under key 2, and
        // nodes must be added the same way.
        byte tlen = (byte)(word.Length - 3);
        if (WordList.ContainsKey(tlen))
        {
            return WordList[tlen].Get(word);
        }
        return false;
    }
}
