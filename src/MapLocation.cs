/*
 * One piece of the world map: the path of one sub-world with its level markers (the MapBaseLevel
 * children, in path order), joined to its neighbours at previousLocationConnector and
 * nextLocationConnector. Once on the map it registers with MapWorld, paints its markers solved,
 * current or locked from the level the map last showed, brings in its neighbours as they come into
 * view, leaves when it is far off screen, and changes the background when it reaches the middle of
 * the screen. MapWorld sorts locations by number with a MapLocation as the comparer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapLocation : MonoBehaviour, IComparer<MapLocation>
{
    private const float LEVEL_UNLOCK_INTERVAL = 0.3f;

    [HideInInspector] public int number;
    [HideInInspector] public SubWorld subWordInfo;
    public Transform previousLocationConnector;
    public Transform nextLocationConnector;

    private bool isCentral;
    private Coroutine fading;

    private MapBaseLevel[] Levels
    {
        get { return GetComponentsInChildren<MapBaseLevel>(true); }
    }

    /// <summary>
    /// Absolute index of this location's first level.
    /// </summary>
    private int FirstLevel
    {
        get { return MapWorld.main.locationLevelNumber[number]; }
    }

    void Start()
    {
        MapWorld.main.AddLocation(this);
        PaintLevels(AppFacade.Instance.GetDataManager().LevelData.UnlockedMapLevel);
        MarkCurrentLevel();
    }

    void OnDestroy()
    {
        if (MapWorld.main != null)
        {
            MapWorld.main.RemoveLocation(this);
        }
    }

    public int Compare(MapLocation a, MapLocation b)
    {
        return a.number.CompareTo(b.number);
    }

    public int GetLevelCount()
    {
        return Levels.Length;
    }

    /// <summary>
    /// The marker of the unlocked level as the map last showed it, kept within this location.
    /// </summary>
    public Transform GetUnlockMapLevel()
    {
        MapBaseLevel[] levels = Levels;
        if (levels.Length == 0)
        {
            return transform;
        }
        int index = AppFacade.Instance.GetDataManager().LevelData.UnlockedMapLevel - FirstLevel;
        return levels[Mathf.Clamp(index, 0, levels.Length - 1)].transform;
    }

    /// <summary>
    /// Unlocks, one after another, the markers of the levels won since the map last showed.
    /// </summary>
    public IEnumerator PlayLevelUnlockedAnimation()
    {
        LevelData levelData = AppFacade.Instance.GetDataManager().LevelData;
        int target = levelData.CurrentAbsUnlockLevel - 1;
        int last = FirstLevel + GetLevelCount() - 1;
        for (int level = Mathf.Max(levelData.UnlockedMapLevel, FirstLevel) + 1; level <= Mathf.Min(target, last); level++)
        {
            PaintLevels(level);
            yield return new WaitForSeconds(LEVEL_UNLOCK_INTERVAL);
        }
        PaintLevels(target);
        MarkCurrentLevel();
    }

    /// <summary>
    /// Levels before unlockedLevel are solved, that one is current, the rest are locked.
    /// </summary>
    private void PaintLevels(int unlockedLevel)
    {
        MapBaseLevel[] levels = Levels;
        for (int i = 0; i < levels.Length; i++)
        {
            int level = FirstLevel + i;
            SpriteRenderer marker = levels[i].GetComponent<SpriteRenderer>();
            if (marker != null)
            {
                marker.sprite = level < unlockedLevel ? levels[i].solvedSprite
                    : level == unlockedLevel ? levels[i].currentSprite : levels[i].lockedSprite;
            }
        }
    }

    private void MarkCurrentLevel()
    {
        int index = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel - 1 - FirstLevel;
        MapBaseLevel[] levels = Levels;
        if (index >= 0 && index < levels.Length)
        {
            MapWorld.main.SetCurrentLevel(levels[index]);
        }
    }

    /// <summary>
    /// Called whenever the map camera moved.
    /// </summary>
    public void OnPositionChanged()
    {
        MapWorld map = MapWorld.main;
        int previous = map.IsVisible(previousLocationConnector.position);
        int next = map.IsVisible(nextLocationConnector.position);
        if (previous != 0 && previous == next)
        {
            Destroy(gameObject);
            return;
        }
        if (next == 0 && !map.locationsList.ContainsKey(number + 1))
        {
            map.ShowNextLocation(this);
        }
        if (previous == 0 && !map.locationsList.ContainsKey(number - 1))
        {
            map.ShowPreviuosLocation(this);
        }
        bool central = map.IsAboveMiddle(previousLocationConnector.position) != map.IsAboveMiddle(nextLocationConnector.position);
        if (central && !isCentral)
        {
            map.ChangeBackground(this);
        }
        isCentral = central;
    }

    /// <summary>
    /// Fades every sprite of the location to alpha over duration seconds.
    /// </summary>
    public void SetMapAlpha(float alpha, float duration)
    {
        if (fading != null)
        {
            StopCoroutine(fading);
        }
        fading = StartCoroutine(FadeCor(alpha, duration));
    }

    private IEnumerator FadeCor(float alpha, float duration)
    {
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
        float[] from = new float[renderers.Length];
        for (int i = 0; i < renderers.Length; i++)
        {
            from[i] = renderers[i].color.a;
        }
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                SetAlpha(renderers[i], Mathf.Lerp(from[i], alpha, t / duration));
            }
            yield return null;
        }
        foreach (SpriteRenderer renderer in renderers)
        {
            SetAlpha(renderer, alpha);
        }
    }

    private static void SetAlpha(SpriteRenderer renderer, float alpha)
    {
        Color color = renderer.color;
        color.a = alpha;
        renderer.color = color;
    }
}
