/*
 * Counts words found in a row and shows the compliment and background effect once the run reaches
 * two. When one call adds several finds it pays extra points, and it reports run length to
 * activity progress. BreakCombo zeroes the run and hides the effect.
 */
using UnityEngine;

public class ComboManager : MonoBehaviour {

    public Compliment _compliment;
    public ComboBGEffect _comboBGEffect;
    BaseGame baseGame;
    private int _comboNum = 0;


    private bool isComboStatus = false;

    public void Init(BaseGame baseGame)
    {
        this.baseGame = baseGame;
    }

    public void Combo(int times)
    {
        if (times <= 0)
            return;
        _comboNum += times;
        // The compliment and background effect appear only from the second find in a run.
        // isComboStatus then stays true until BreakCombo.
        if (_comboNum > 1)
        {
            isComboStatus = true;
            _compliment.Show(_comboNum);
            _comboBGEffect.ShowComboBGEffect(true,_comboNum);
        }

        //计算额外得分
        if (times > 1)
        {
            //计算额外得分场次
            int value = times - 1;
            //计算额外得分值
            int score = 0;
            // Each extra find beyond the first earns one point plus a bonus of the old run length
            // plus i, capped at 6. Example: with the run at 2 and times = 3, _comboNum becomes 5
            // and the bonuses are 2 and 3. The total is value + score = 2 + 5 = 7.
            for (int i = 0; i < (times - 1); i++)
            {
                int number = _comboNum - times + i;

                if (number > 6)
                    number = 6;

                score += number;
            }

            AppFacade.Instance.GetDataManager().ScoreData.GetExtraScores(value + score);
        }

        //活动数据
        AppFacade.Instance.GetDataManager().CurrentActivityData.PlayerIncreaseActivityProgress(ActivityEnum.Combo, _comboNum - 2);

    }

    public int GetComboNum()
    {
        return _comboNum;
    }

    public bool IsComboStatus()
    {
        return isComboStatus;
    }

    public void BreakCombo()
    {
        isComboStatus = false;
        _comboNum = 0;
        _comboBGEffect.ShowComboBGEffect(false, 0);
    }
}
