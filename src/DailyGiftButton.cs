/*
 * A gift button of the daily reward row; index is the gift whose animation the reward dialog plays.
 */
using UnityEngine;

public class DailyGiftButton : MonoBehaviour
{
    public static int index;
}
