/*
 * Moves fakeExtraWordIconTrans onto the real extra-word icon and fills the hint and counter from
 * _banNumIndex; for index 1 the text gets 3 and 4, and the counter shows 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusBanGuide : NoviceGuide
{
    public Transform extraWordIconTrans;
    public Transform fakeExtraWordIconTrans;
    public Text _text;
    public Text _banNum;
    private int _banNumIndex;
    public void InitGuide(int banNumIndex)
    {
        fakeExtraWordIconTrans.position = extraWordIconTrans.position;
        // Zero or negative input keeps the stored index, which starts at 0 and then gives 2 and 3.
        if (banNumIndex > 0)
        {
            _banNumIndex = banNumIndex;
        }
        _text.text = string.Format(Language.Get("Guide_VaildWord_Des"), _banNumIndex+2, _banNumIndex + 3);
        _banNum.text = (_banNumIndex + 2).ToString();
    }
    public void GotIt()
    {
    }
}
