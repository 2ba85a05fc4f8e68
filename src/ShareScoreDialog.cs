/*
 * Fills a score share card with the current level and the total score. It loads a background
 * chosen by the unlocked world at 480 by 360 and offers a help button.
 */
using System.Text;
using BetaLog;
using EventUtil;
using UnityEngine;
using UnityEngine.UI;


public class ShareScoreDialog : Dialog
{
    public Text LevelText;
    public Text ScoreText;
    public RawImage imagePhoto;

    public Image icon;
    public Sprite crossyIcon;
    
    private void Start(){

        LevelText.text = "LV " + AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel; ;
        ScoreText.text = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore.ToString();	
 		LoadBackGround();
    }

    private void LoadBackGround() {
        StringBuilder sb =  new StringBuilder("http://cdn.puzzle-assets.example/word/puzzlebg/");
        // Same naming as the rank card, with one-based world and sub-world: indices 1 and 0 give
        // s_2_1.png.
        sb.AppendFormat("sharebg/s_{0}_{1}.png", AppFacade.Instance.GetDataManager().LevelData.UnlockedWorld + 1, AppFacade.Instance.GetDataManager().LevelData.UnlockedSubWorld + 1);
        AppFacade.Instance.GetResourceManager().LoadTexture(sb.ToString(), OnIconLoaded, 480, 360);
    }

    private void OnIconLoaded(string url, Texture2D textrue){

        // Skips a missing image component or a failed load and keeps the current texture.
        if(imagePhoto == null || textrue == null) {
            return;
        }

        imagePhoto.texture = textrue;
    }

    public void HelpClick() {
        // Stacks over this card and opens the help dialog at image index 3.
        DialogController.instance.ShowDialog(DialogType.HowToPlayGoodScoreDialog, DialogShow.STACK, new DialogParams().putExtraInt("imageIndex", 3));
    }

}
