/*
 * Runs the dialog shown before a butterfly level starts. Show stores the absolute level index and
 * fills the subworld-level title and the collect goal from the word library, then opens the
 * dialog. OnPlayClick spends one life, sets butterfly mode and the level index, closes the dialog
 * and loads the game scene. Back presses are consumed while the hand guide object is visible.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ButterFlyStartDialog : Dialog
{

	private const string Key_ButterflyDialogClicked = "ButterflyDialogClicked";

    public Text title;
    public Text goal;
    public GameObject hand;


    private int level;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

    }

    protected override bool onBackPressed()
    {
        // While the hand guide is showing, true is returned without calling the base handler.
        if (hand.activeSelf)
        {
            return true;
        }
        return base.onBackPressed();
    }

    public void Show(int level, int subWorld, int subWorldLevel)
    {
        this.level = level;

        Init(subWorld, subWorldLevel);

        Show();
    }

    private void Init(int subWorld, int subWorldLevel)
    {
        // Looked up by absolute level index; if no entry is found the goal text keeps its previous
        // value.
        var gameLevel = AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.GetGameLevel(level);

        if (title != null)
        {
            title.text = string.Format("{0} {1}-{2}", Language.Get("Common_Text_Level"), (subWorld + 1), (subWorldLevel + 1));
        }

        if (goal != null && gameLevel != null)
        {
			goal.text = string.Format(Language.Get("Butterfly_Collect_Tip"), gameLevel.target);
        }
    }

    override public void CloseButton()
    {
        base.CloseButton();
    }

    public void OnPlayClick()
    {

        PlayButton();

        int oldLife = AppFacade.Instance.GetDataManager().PlayerData.LifeCount;
        // Compared before the deduction, so the recovery timer starts only when a full count
        // drops.
        if (oldLife == GD.Config("heart_full"))
        {
            AppFacade.Instance.GetDataManager().PlayerData.RecoveryLifeStartTime = DateTime.Now;
        }

        AppFacade.Instance.GetLocalNotificationManager().SendButterflyNotify();

        // No life check here; the map's OnClickLevel opens this dialog only when LifeCount is
        // above zero.
        AppFacade.Instance.GetDataManager().PlayerData.LifeCount = oldLife - 1;

        AppFacade.Instance.GetDataManager().LevelData.gameMode = LevelData.GameMode.ButterFly;
        AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex = level;
        Close();

        AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("ButterFlyGameScene");
    }
    

}
