/*
 * Fills a rank share card with the player's name, profile photo, total score and rank. It then
 * loads a 480 by 252 background image chosen by the unlocked world and sub-world.
 */
using System.Text;
using BetaLog;
using EventUtil;
using UnityEngine;
using UnityEngine.UI;
public class ShareRankDialog : Dialog
{
    public Text nameText;
    public Text ScoreText;
    public Text rankText;
    public RawImage imagePhoto;
    public Photo photo;

    public Image icon;
    public Sprite crossyIcon;

    private void Start() {
        FireBaseData fbData = AppFacade.Instance.GetDataManager().FireBaseData;
        photo.url = fbData.FaceBookImageUrl;

        photo.Load();
        nameText.text = fbData.FBUsername;
        ScoreText.text = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore.ToString();
        // The rank arrives in the dialog data's coin field.
        rankText.text = dialogData.coin.ToString();

        LoadBackGround();
    }

    private void LoadBackGround() {
        StringBuilder sb = new StringBuilder("http://cdn.puzzle-assets.example/word/puzzlebg/");
        // World and sub-world indices get 1 added for the file name: world 0 and sub-world 2 give
        // s_1_3.png.
        sb.AppendFormat("sharebg/s_{0}_{1}.png", AppFacade.Instance.GetDataManager().LevelData.UnlockedWorld + 1, AppFacade.Instance.GetDataManager().LevelData.UnlockedSubWorld + 1);
        AppFacade.Instance.GetResourceManager().LoadTexture(sb.ToString(), OnIconLoaded, 480, 252);
    }

    private void OnIconLoaded(string url, Texture2D textrue) {

        // Returns when the image is unassigned or already destroyed by the time the load finishes;
        // a null texture is still assigned.
        if (imagePhoto == null) {
            return;
        }

        imagePhoto.texture = textrue;
    }
}
