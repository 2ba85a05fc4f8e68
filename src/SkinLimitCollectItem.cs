/*
 * Theme tile for a time-limited theme. After the base setup it shows the button and a
 * remaining-time label only inside the Data begin-end window, and it hides the button in the play
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinLimitCollectItem : SkinBaseItem {
    public Text RemainTimeText;
    public GameObject RemainTimeImage;
	// Use this for initialization
    public override void Initilize()
   {
        base.Initilize();
        // Requires Data, unlike the base tile. Both strings are parsed with Convert.ToDateTime and
        // compared with local DateTime.Now.
        System.DateTime begin = System.Convert.ToDateTime(Data.BegainTime);
        System.DateTime endTime = System.Convert.ToDateTime(Data.EndTime);
        if (System.DateTime.Now > begin && System.DateTime.Now < endTime)
        {
            if (!AppFacade.Instance.GetSceneLoadManager().SceneName.Equals(BaseDataName.PlayScene))
            {
                SButton.gameObject.SetActive(true);
            }
            else{
                SButton.gameObject.SetActive(false);
            }
            RemainTimeImage.SetActive(true);
            RemainTimeText.gameObject.SetActive(true);
            System.TimeSpan t1 = endTime - System.DateTime.Now;
            // The remaining time is written once per Initilize and does not count down.
            RemainTimeText.text = CUtils.GetFormatTime(t1);
        }
        else {
            SButton.gameObject.SetActive(false);
            RemainTimeImage.SetActive(false);
            RemainTimeText.gameObject.SetActive(false);
        }
   }
}
