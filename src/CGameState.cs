/*
 * Static avatar storage shared for the whole run: the user's sprite and fifteen friend sprite
 * slots.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CGameState : MonoBehaviour
{
    #region avatar

    public static Sprite userAvatar;

    public static Sprite[] friendAvatars = new Sprite[15];

    #endregion
}
