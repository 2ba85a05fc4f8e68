using System;
using UnityEngine;

/// <summary>
/// A level marker on the world map: shows its level number and, once the level is unlocked, starts it when tapped.
/// Its level is its place among the markers of its location, after the levels of the locations before it.
/// </summary>
public class MapLevel : MapBaseLevel
{
    public TextMesh numberText;

    private bool clickGo;

    private MapLocation Location
    {
        get { return GetComponentInParent<MapLocation>(); }
    }

    private int IndexInLocation
    {
        get { return Array.IndexOf(Location.GetComponentsInChildren<MapBaseLevel>(true), this); }
    }

    public override void Start()
    {
        base.Start();
        numberText.text = (MapWorld.main.locationLevelNumber[Location.number] + IndexInLocation + 1).ToString();
    }

    public override void OnClick()
    {
        LevelData levelData = AppFacade.Instance.GetDataManager().LevelData;
        int absLevel = MapWorld.main.locationLevelNumber[Location.number] + IndexInLocation;
        // Guards against double taps, and against levels past the one the player has unlocked.
        if (clickGo || absLevel > levelData.CurrentAbsUnlockLevel - 1)
            return;
        clickGo = true;

        Sound.instance.PlayButton(Sound.Button.Default);
        levelData.CurrentWorld = Location.number / Const.NUM_SUBWORLD;
        levelData.CurrentSubWorld = Location.number % Const.NUM_SUBWORLD;
        levelData.CurrentLevel = IndexInLocation;
        levelData.gameMode = LevelData.GameMode.Classic;
        AppFacade.Instance.GetSceneLoadManager().LoadScene("PlayScene");
    }
}
