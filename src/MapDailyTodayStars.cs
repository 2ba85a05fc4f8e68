/*
 * Activates the first num star objects and hides the rest. For example, num 2 shows stars 0 and 1,
 * and num 0 or less hides all.
 */
using UnityEngine;

public class MapDailyTodayStars : MonoBehaviour
{
    public GameObject[] stars;

    public void ShowStars(int num)
    {
        num --;
        
        for(int i = 0; i < stars.Length; i++)
        {
            if(i <= num)
            {
                stars[i].SetActive(true);
            }
            else
            {
                stars[i].SetActive(false);
            }
        }
    }

}
