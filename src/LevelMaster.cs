/*
 * Master of a level scene. On Start it loads the current level's data for the current game mode
 * (classic world/sub-world/level, the daily level, or the butterfly level) and starts the game
 * that the scene wires into gamePtr. It also owns the scene's UI layers: JoinHighestUIGroup,
 * JoinPriorUIGroup and JoinBaseUIGroup lift a transform into a layer, and ResetToParentNode puts
 * it back where it was, and it keeps the in-game video button in step with ad availability and
 * offers the wrong-word video after a wrong word.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelMaster : MonoBehaviour
{
    public static LevelMaster instance;

    public BaseGame gamePtr;
    public UserGuide userGuide;
    public ArtParam artParam;
    /// <summary>
    /// UI layers, from the top down: above every dialog mask, above the board, and the board's own.
    /// </summary>
    public Transform HighestUIGroup;
    public Transform PriorUIGroup;
    public Transform BaseUIGroup;
    /// <summary>
    /// The in-game button that offers a rewarded video.
    /// </summary>
    public GameObject tvButton;

    /// <summary>
    /// Where each lifted transform came from: its parent and sibling index.
    /// </summary>
    private readonly Dictionary<Transform, KeyValuePair<Transform, int>> originalNodes =
        new Dictionary<Transform, KeyValuePair<Transform, int>>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        LoadCurrentLevel();
        gamePtr.WrongAnswer += OfferWrongWordVideo;
        gamePtr.Init();
        CheckTVButton();
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Fills LevelData.gameLevelData with the level the player chose, for the mode that was set
    /// before the scene loaded.
    /// </summary>
    private void LoadCurrentLevel()
    {
        LevelData levelData = AppFacade.Instance.GetDataManager().LevelData;
        switch (levelData.gameMode)
        {
            case LevelData.GameMode.Classic:
                levelData.gameLevelData.LoadClassicGameLevel(levelData.CurrentWorld, levelData.CurrentSubWorld, levelData.CurrentLevel);
                break;
            case LevelData.GameMode.Daily:
                levelData.gameLevelData.LoadDailyGameLevel(levelData.DailyLevelIndex);
                break;
            case LevelData.GameMode.ButterFly:
                levelData.LoadGameLevel();
                break;
        }
    }

    public void JoinHighestUIGroup(Transform target)
    {
        JoinGroup(target, HighestUIGroup);
    }

    public void JoinPriorUIGroup(Transform target)
    {
        JoinGroup(target, PriorUIGroup);
    }

    public void JoinBaseUIGroup(Transform target)
    {
        JoinGroup(target, BaseUIGroup);
    }

    /// <summary>
    /// Puts a lifted transform back under its first parent at its old sibling index; a transform
    /// that was never lifted stays where it is.
    /// </summary>
    public void ResetToParentNode(Transform target)
    {
        KeyValuePair<Transform, int> node;
        if (target == null || !originalNodes.TryGetValue(target, out node))
        {
            return;
        }
        originalNodes.Remove(target);
        target.SetParent(node.Key, true);
        target.SetSiblingIndex(node.Value);
    }

    /// <summary>
    /// The first lift records the original place, so moving between layers still resets to it.
    /// </summary>
    private void JoinGroup(Transform target, Transform group)
    {
        if (!originalNodes.ContainsKey(target))
        {
            originalNodes[target] = new KeyValuePair<Transform, int>(target.parent, target.GetSiblingIndex());
        }
        target.SetParent(group, true);
        target.SetAsLastSibling();
    }

    /// <summary>
    /// After a wrong word, offers the wrong-word video when the ad config allows it (a player short of coins, every few
    /// wrong words).
    /// </summary>
    private void OfferWrongWordVideo()
    {
        if (AppFacade.Instance.GetAdManager().WrongWordVideoIsAvailable())
        {
            DialogController.instance.ShowDialog(DialogType.WrongWordRewardVideoDialog);
        }
    }

    /// <summary>
    /// Shows the video button only while a rewarded video for the game can be shown.
    /// </summary>
    public void CheckTVButton()
    {
        tvButton.SetActive(GDAd.CanReward(RewardAdScene.Game));
    }
}
