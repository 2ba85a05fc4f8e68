/*
 * Ternary search tree of words; the tree is its root node. Put adds a word, Get tells whether that
 * exact word was added. BonusData keeps one tree per word length for the bonus dictionary.
 */
public class TSTNode
{
    private char splitChar;
    /// <summary>
    /// False until the node takes its first character. A new node has none, so the first character
    /// that reaches it becomes its split character.
    /// </summary>
    private bool hasChar;
    private bool isWordEnd;
    private TSTNode left, mid, right;

    public void Put(string word)
    {
        if (string.IsNullOrEmpty(word))
        {
            return;
        }
        TSTNode node = this;
        int i = 0;
        while (true)
        {
            char c = word[i];
            if (!node.hasChar)
            {
                node.splitChar = c;
                node.hasChar = true;
            }
            // Smaller and larger characters move sideways without consuming a character. Only a
            // match moves to mid and on to the next character.
            if (c < node.splitChar)
            {
                node = node.left ?? (node.left = new TSTNode());
            }
            else if (c > node.splitChar)
            {
                node = node.right ?? (node.right = new TSTNode());
            }
            else if (i + 1 < word.Length)
            {
                i++;
                node = node.mid ?? (node.mid = new TSTNode());
            }
            else
            {
                // Example: Put("ab") then Put("ac"). Under 'a', 'c' does not match 'b', so it goes
                // to the right of that node, and the new node marks the end of "ac".
                node.isWordEnd = true;
                return;
            }
        }
    }

    public bool Get(string word)
    {
        if (string.IsNullOrEmpty(word))
        {
            return false;
        }
        TSTNode node = this;
        int i = 0;
        while (node != null && node.hasChar)
        {
            char c = word[i];
            if (c < node.splitChar)
            {
                node = node.left;
            }
            else if (c > node.splitChar)
            {
                node = node.right;
            }
            else if (i + 1 < word.Length)
            {
                i++;
                node = node.mid;
            }
            else
            {
                // A prefix of a stored word stops at a node whose end flag is false, so Get("a")
                // after only Put("ab") is false.
                return node.isWordEnd;
            }
        }
        return false;
    }
}
