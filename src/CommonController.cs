/*
 * Routes quest progress by type to virtual hooks that do nothing here, so subclasses override only
 * the hooks they need.
 */
using UnityEngine;

public class CommonController {

    // Use this for initialization
    public virtual void Init () {
	
	}

     protected virtual void PassedLevel()
    {

    }

     protected virtual void FinishAcombo(global::ComboTypeName typeName)
    {

    }

     protected virtual void GetBonus()
    {

    }

    protected virtual void GetCoin (int coinCount)
    {

    }

    protected virtual void InviteFriend(int count)
    {
        
    }

    protected virtual void GetScore(int scoreCount)
    {

    }

    /// <summary>
    /// Types without a case are ignored; LEVEL and BOUNS discard num, and COMBO reads it as a
    /// ComboTypeName value.
    /// </summary>
    public virtual void AddItemNum(Const.EventQuestType type, int num)
    {
        switch (type)
        {
            case Const.EventQuestType.COIN:
                GetCoin(num);
                break;
            case Const.EventQuestType.LEVEL:
                PassedLevel();
                break;
            case Const.EventQuestType.COMBO:
                // The cast never fails: a number outside the enum's defined values is passed on
                // unchanged.
                FinishAcombo((ComboTypeName)num);
                break;
        case Const.EventQuestType.BOUNS:
            GetBonus ();
            break;
        case Const.EventQuestType.SCORE :
            GetScore (num);
            break;
        case Const.EventQuestType.INVITEDFRIENDS :
            InviteFriend (num);
            break;

        }
    }
}
