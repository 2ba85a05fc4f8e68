/*
 * Pre-level dialog for a Halloween level. Show stores the level, fills the title and goal, and
 * then shows the dialog. Playing spends one life, starts the recovery clock when lives were full,
 * closes the dialog, updates the map buttons and loads the Halloween game scene.
 */
using EventUtil;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HalloweenStartDialog : Dialog
{
	public Text title;
	public Text goal;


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
		return base.onBackPressed();
	}

	public void Show(int level, int subWorld, int subWorldLevel)
	{
		this.level = level;
		// Init receives level as its subWorldLevel argument, so the title's second number comes
		// from level.
		Init(subWorld, level);
		Show();
	}

	//初始化
	private void Init(int subWorld, int subWorldLevel)
	{
        // The goal target comes from the event's current level index, not from the level passed to
        // Show.
        ButterFlyGameLevel data = AppFacade.Instance.GetDataManager().WordData.HalloweenWordLib.GetGameLevel(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.GetCurrentLevelIndex());
        if (title != null) {
            title.text = "Halloween " + (subWorld + 1) + "-" + (subWorldLevel + 1);
        }
        if (goal != null)
        {
            goal.text = string.Format(Language.Get("Butterfly_Collect_Tip"), data.target);
        }
	}

	public override void CloseButton()
	{
		base.CloseButton();
        HalloweenMapController.updateButtons();
	}

	public void OnPlayClick()
	{
		PlayButton();

        int halloweenLifeCount = AppFacade.Instance.GetDataManager().PlayerData.HalloweenLifeCount;
        // Spending from a full count starts the recovery clock now; this is the start time that
        // HalloweenBuyLifeDialog counts down from.
        if (halloweenLifeCount == GD.Config("heart_full"))
        {
            AppFacade.Instance.GetDataManager().PlayerData.RecoveryHalloweenLifeStartTime = System.DateTime.Now;
        }
        AppFacade.Instance.GetDataManager().PlayerData.HalloweenLifeCount = (halloweenLifeCount - 1);
        Close();
        HalloweenMapController.updateButtons();
        AppFacade.Instance.GetDataManager().LevelData.gameMode = LevelData.GameMode.ButterFly;
        AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("HalloweenGameScene", LoadSceneMode.Single);
    }
}
