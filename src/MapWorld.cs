/*
 * Keeps a vertically scrolling world map on its own layer. Awake builds a hidden root and an
 * orthographic camera, maps each sub-world to a location prefab and works out the first absolute
 * level of each location. OnEnable spawns the location that holds the unlocked level and starts
 * PlayUnlockLevelAnimation; OnDisable destroys every location registered through AddLocation. Each
 * frame, Update reads touch or mouse input into a per-frame screen-pixel delta kept in inertion.
 * Move then clamps that delta at the map's ends, shifts the camera and notifies the registered
 * locations. Location number n always pairs with sub-world n / 5, n % 5.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BetaLog;
using DG.Tweening;
using EventUtil;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XUtility;


public class MapWorld : AdjustUI
{
	/// <summary>
	/// Last enabled instance; it is set in both Awake and OnEnable.
	/// </summary>
	public static MapWorld main;
	[HideInInspector] public Camera mapCamera;

	private Transform content;
	/// <summary>
	/// Prefabs indexed by a sub-world's MapNum; a negative MapNum uses the last entry.
	/// </summary>
	public MapLocation[] mapList;
	/// <summary>
	/// One prefab reference per sub-world in play order, filled in Awake.
	/// </summary>
	public MapLocation[] locations;
	/// <summary>
	/// Absolute index of the first level of each entry in locations, built as a running sum of
	/// level counts.
	/// </summary>
	[HideInInspector] public int[] locationLevelNumber;
	public AnimationCurve curve;
	[HideInInspector]
	public MapBaseLevel currentLevel;

	public float mapSize = 720f;

	public float camSizeMin;
	public float camSizeMax;
	public float spawnOffset = 1.5f;
	public float friction = 10f;
	private bool drag = false;
	/// <summary>
	/// Screen-pixel movement for the current frame; once dragging stops, Update keeps applying it
	/// as the fling velocity.
	/// </summary>
	private Vector2 inertion;
	/// <summary>
	/// Only element 0 is used, and it holds the previous mouse position.
	/// </summary>
	private Vector2[] lastPosition = new Vector2[2];
	/// <summary>
	/// Maps each finger id to its position in the previous frame, for averaging multi-touch
	/// movement.
	/// </summary>
	private Dictionary<int, Vector2> touches = new Dictionary<int, Vector2>();
	/// <summary>
	/// Locations currently on the map, keyed by their number; only AddLocation and RemoveLocation
	/// change it here.
	/// </summary>
	public Dictionary<int, MapLocation> locationsList = new Dictionary<int, MapLocation>();

	/// <summary>
	/// Last value sent through MapCurrentLevelVisible, so the event fires only when visibility
	/// changes.
	/// </summary>
	private bool currentLevelVisable = false;

	private ClassicWordLib worldInfo;

	void Awake()
	{
		main = this;
		if (content == null)
		{
			// The root starts inactive; OnEnable shows it and OnDisable hides it again, together
			// with the camera.
			content = (new GameObject("Map")).transform;
			content.gameObject.layer = LayerMask.NameToLayer("Map");
			content.gameObject.SetActive(false);
		}
		if (mapCamera == null)
		{
			// The camera renders only the Map layer and clears depth only, so colour already in
			// the buffer stays. The PhysicsRaycaster lets pointer events reach colliders on the
			// map.
			mapCamera = new GameObject("MapCamera").AddComponent<Camera>();
			mapCamera.orthographic = true;
			mapCamera.clearFlags = CameraClearFlags.Depth;
			mapCamera.cullingMask = 1 << LayerMask.NameToLayer("Map");
			mapCamera.transform.position = new Vector3(0, 0, -10);
			mapCamera.gameObject.SetActive(false); ;
			mapCamera.allowMSAA = false;
			mapCamera.gameObject.AddComponent<PhysicsRaycaster>();

			// World-space canvas parented to the camera, holding a translucent black RawImage at
			// sorting order -1 on the Map sorting layer; raycastTarget is off so the image does
			// not catch taps.
			Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
			canvas.transform.SetParent (mapCamera.transform);
			canvas.renderMode = RenderMode.WorldSpace;
			canvas.worldCamera = mapCamera;
			canvas.gameObject.layer = LayerMask.NameToLayer("Map");
			canvas.sortingLayerID = SortingLayer.NameToID("Map");
			canvas.sortingOrder = -1;
			RawImage image = canvas.gameObject.AddComponent<RawImage>();
			image.color = new Color(0, 0, 0, 0.32f);
			image.raycastTarget = false;
		}

		UpdateMapParameters();
		// Turns the factor into pixels: the default 1.5 on a 1080×1920 screen becomes 2880, the
		// margin IsVisible allows beyond the screen edges.
		spawnOffset *= Mathf.Max(Screen.width, Screen.height);

		worldInfo = AppFacade.Instance.GetDataManager().WordData.wordLib;
		locations = new MapLocation[worldInfo.GetSubWorldCount()];

		var worldCount = worldInfo.GetWorldCount();
		// Every world is read as five sub-worlds, so index equals worldIndex * 5 + subWorldIndex;
		// OnEnable, ShowNextLocation and ChangeBackground reverse this with / 5 and % 5.
		var subWorldCount = Const.NUM_SUBWORLD;
		var index = 0;
		for (int worldIndex = 0; worldIndex < worldCount; worldIndex++)
		{
			for (int subWorldIndex = 0; subWorldIndex < subWorldCount; subWorldIndex++)
			{
				// MapNum is text, so int.Parse throws on a non-numeric value, and a value past the
				// end of mapList throws on the lookup below.
				var pathNum = int.Parse(worldInfo.GetSubWorldByIndex(worldIndex, subWorldIndex).gameinfo.MapNum);
				if (pathNum < 0)
				{
					pathNum = mapList.Length - 1;
				}
				locations[index] = mapList[pathNum];
				index++;
			}
		}

		locationLevelNumber = new int[locations.Length];

		// Example: level counts 20, 25 and 30 give 0, 20 and 45, so location 2 starts at absolute
		// level 45. If locations is empty, index 0 throws.
		locationLevelNumber[0] = 0;
		for (int i = 1; i < locations.Length; i++)
		{
			locationLevelNumber[i] = locationLevelNumber[i-1] + locations[i-1].GetLevelCount();
		}
	}

	void Update()
	{
		// Input is read first, so a release ends the drag in this frame and the last delta carries
		// on as inertia.
		Nativation();
		if (drag)
		{
			return;
		}
		Move(inertion);
		float distance = inertion.magnitude;
		// Inertia loses friction pixels of length per second. With friction 10 at 60 fps, a
		// 20-pixel delta shrinks by about 0.17 per frame and keeps its direction until it reaches
		// zero.
		distance = Mathf.MoveTowards(distance, 0, Time.unscaledDeltaTime * friction);
		if (distance == 0)
		{
			inertion = Vector2.zero;
		}
		else
		{
			inertion = inertion.normalized * distance;
		}

		// Any key or mouse press stops a fling at once.
		if (Input.anyKeyDown)
		{
			inertion = Vector2.zero;
		}
		
	}
	

	public void Refresh()
	{
		// Rebuilding is skipped while the object is inactive, because OnEnable rebuilds the map
		// when it is shown.
		if (!gameObject.activeInHierarchy) return;
		// Disabling destroys the registered locations and hides the map; enabling recreates the
		// map around the unlocked location.
		OnDisable();
		OnEnable();
		if (canShowBanner())
		{
			ShowAd();
		}
	}
	
	
	void Nativation() 
	{
		if (Application.isMobilePlatform)
		{
			MobileNavigation();
		}
		else
		{
			DesktopNatiovation();
		}
	
	}
	void MobileNavigation()
	{
		// With no fingers down, a running drag ends here and Update takes over with inertia.
		if (Input.touchCount == 0)
		{
			if (drag)
			{
				OnEndDrag();
			}
			return;
		}
		if (!drag)
		{
			OnBeginDrag();
		}

		// OnBeginDrag can decline because of its UI check, which leaves drag false and skips this
		// frame.
		if (!drag)
		{
			return;
		}
		// Sums the movement of fingers already seen last frame. A finger that just touched adds
		// nothing here but still counts in the divisor. Example: two fingers each moving 10 pixels
		// up give (0, 20) / 2 = (0, 10).
		var delta = new Vector2();
		foreach (var touch in Input.touches)
		{
			if (touches.ContainsKey(touch.fingerId))
			{
				delta += touch.position - touches[touch.fingerId];
			}
		}

		// Rebuilt every frame, so lifted fingers drop out and new fingers are tracked from their
		// first position.
		touches.Clear();
		foreach (var touch in Input.touches)
		{
			if (!touches.ContainsKey(touch.fingerId))
			{
				touches.Add(touch.fingerId, touch.position);
			}
		}
		delta /= Input.touchCount;
		if (Input.touches.Length <= 0)
		{
			return;
		}
		// On the frame the first finger lifts, inertion keeps the previous frame's delta for the
		// coming fling.
		if (Input.touches[0].phase != TouchPhase.Ended)
		{
			inertion = delta;
				lastPosition[0] = Input.touches[0].position;
				Move(inertion);

			
		}
	}
	
	void DesktopNatiovation()
	{
		// lastPosition is set before OnBeginDrag, so the first drag frame gives a zero delta
		// rather than a jump.
		if (Input.GetMouseButtonDown(0))
		{
			lastPosition[0] = Input.mousePosition;
			OnBeginDrag();
		}

		if (drag)
		{
			if (Input.GetMouseButton(0))
			{
				// Per-frame mouse movement; on release the last value stays in inertion and Update
				// keeps applying it.
				inertion = Input.mousePosition.Vector3to2() - lastPosition[0];
				Move(inertion);
				lastPosition[0] = Input.mousePosition;
			}
			if (Input.GetMouseButtonUp(0))
			{
				OnEndDrag();
			}
		}
		
	}
	
	public void UpdateMapParameters()
	{
		// Both bounds equal the camera size, which makes the horizontal range in Move zero.
		camSizeMax = 10;
		camSizeMin = 10;
		mapCamera.orthographicSize = 10;
	}

	void OnEnable()
	{
		// Numbers are written onto the prefab references in locations, and later Instantiate calls
		// copy them.
		for (int i = 0; i < locations.Length; i++)
		{
			locations[i].number = i;
		}
		
		
		main = this;
		content.gameObject.SetActive(true);
		mapCamera.gameObject.SetActive(true);
		UpdateMapParameters();
		// The map is built from scratch only when the root holds nothing; otherwise the existing
		// children are kept.
		if (content.childCount == 0)
		{
			int unlockedMapLevel = AppFacade.Instance.GetDataManager().LevelData.UnlockedMapLevel;
			int existLocationIndex = 0;
			// Picks the last location whose first level is at or below the unlocked level. With
			// starts 0, 20 and 45 and unlocked level 30, the loop stops at 45 and the index is 1.
			for (int i = 0; i < locationLevelNumber.Length; i++)
			{
				if (unlockedMapLevel < locationLevelNumber[i])
				{
					break;
				}
				existLocationIndex = i;
			}

			if (existLocationIndex > locations.Length)
			{
				BetaLog.Log.Error("locations error");
				return;
			}
			if (locations.Length <= existLocationIndex) return;
			Transform newLocation = Instantiate(locations[existLocationIndex].transform);

			newLocation.name = locations[existLocationIndex].name;
			newLocation.parent = content;
			newLocation.localPosition = Vector3.zero;
			newLocation.localScale = Vector3.one;

			MapLocation mapLocation = newLocation.gameObject.GetComponent<MapLocation>();
			mapLocation.number = existLocationIndex;
			// Same / 5 and % 5 pairing as in Awake.
			mapLocation.subWordInfo = worldInfo.GetSubWorldByIndex(existLocationIndex / Const.NUM_SUBWORLD, existLocationIndex % Const.NUM_SUBWORLD);


			// Only y changes, which puts the camera on the location's unlock level; x and z keep
			// their values.
			Vector3 spawnCameraPos = mapCamera.transform.position;
			spawnCameraPos.y = mapLocation.GetUnlockMapLevel().position.y;
			mapCamera.transform.position = spawnCameraPos;
			ChangeBackground(mapLocation);
		}

		// The unlock animation runs as a coroutine, so it goes on over later frames after OnEnable
		// returns.
		try
		{
			StartCoroutine(PlayUnlockLevelAnimation());

		}
		catch (Exception)
		{
		}
		
	}

	void OnDisable()
	{
		
		// Iterates a copy of the values, so changes to locationsList during destruction cannot
		// break the loop. DestroyImmediate removes the objects before the root is hidden.
		foreach (MapLocation loc in new List<MapLocation>(locationsList.Values))
		{
			if (loc)
			{
				DestroyImmediate(loc.gameObject);
			}
		}
		locationsList.Clear();

		// The implicit bool checks also catch objects Unity has already destroyed.
		if (content)
		{
			content.gameObject.SetActive(false);
		}

		if (mapCamera)
		{
			mapCamera.gameObject.SetActive(false);
		}
	}

	public void OnBeginDrag()
	{
		// A press over UI leaves drag false and leaves the inertia untouched.
		if (XUtils.IsPointerOverUIObject())
		{
			return;
		}

		drag = true;
		inertion = Vector2.zero;
		// Stores each finger's position now, so the first drag frame measures movement from here.
		touches.Clear();
		foreach (var touch in Input.touches)
		{
			touches.Add(touch.fingerId, touch.position);
		}
	}
	public void OnEndDrag()
	{
		drag = false;
	}
    
	void Move(Vector2 delta)
	{
		// The ends are clamped only once location 0 or the last location is on the map, because
		// the connectors used as ends belong to those locations.
		if (locationsList.ContainsKey(0))
		{
			float up = mapCamera.WorldToScreenPoint(locationsList[0].previousLocationConnector.transform.position).y;
			// up + delta.y predicts the connector's screen y after the move, and delta.y is
			// trimmed so the connector lands exactly on 0. Example: up = -30 and delta.y = 50 give
			// delta.y = 30.
			if (up + delta.y >= 0) // end of map at top of the screen
			{
				inertion = Vector2.zero;
				delta.y = -up;
			}
		}

		if (locationsList.ContainsKey(locations.Length - 1))
		{
			// Mirror of the first clamp: the last location's connector is held at Screen.height.
			// Example: on a 1920-pixel screen, down = 1950 and delta.y = -50 give delta.y = -30.
			float down = mapCamera.WorldToScreenPoint(locationsList[locations.Length - 1].nextLocationConnector.transform.position).y;
			if (down + delta.y <= Screen.height) // end of map at bottom of the screen
			{
				inertion = Vector2.zero;
				delta.y = Screen.height - down;
			}
		}

		Vector3 pos = mapCamera.transform.position;
		// When camSizeMax equals the camera size, as UpdateMapParameters sets it, this range is 0
		// and x is pinned at 0.
		float cameraRangeDelta = (camSizeMax - mapCamera.orthographicSize) * mapSize / (200 * (camSizeMax));
		// Pixels become world units at 2 * size / Screen.height, about 0.0104 per pixel for size
		// 10 on a 1920-pixel screen. Subtracting moves the camera against the finger, so the map
		// follows the finger.
		pos -= new Vector3(delta.x, delta.y, 0) * 2 * mapCamera.orthographicSize / Screen.height;
		pos.x = Mathf.Clamp(pos.x, -cameraRangeDelta, cameraRangeDelta);
		mapCamera.transform.position = pos;

		// Works on a copy of the values, so changes to locationsList made by these calls do not
		// break the loop.
		foreach (var locationValue in new List<MapLocation>(locationsList.Values))
		{
			locationValue.OnPositionChanged();
		}

		bool currentLevelVisible = CurrentLevelIsVisible();
		if (currentLevelVisible != currentLevelVisable)
		{
			currentLevelVisable = currentLevelVisible;
			EventDispatcher.TriggerEvent(GlobalEvents.MapCurrentLevelVisible, currentLevelVisable);

		}
	}

	public void AutoMoveCamera(Vector3 targetPosition, float duration)
	{
		// Offset from the camera to the target; only its y is used, so the tween is purely
		// vertical.
		var inertion = (targetPosition - mapCamera.transform.position).Vector3to2();
		if (locationsList.ContainsKey(0))
		{
			float up = mapCamera.WorldToScreenPoint(locationsList[0].previousLocationConnector.transform.position).y;
			float target = mapCamera.WorldToScreenPoint(targetPosition).y;
			// Skips the tween and stops inertia when the target lies within half a screen of
			// location 0's previousLocationConnector, for example within 960 pixels on a
			// 1920-pixel screen.
			if (Mathf.Abs(up - target) < 0.5f * Screen.height)
			{
				this.inertion = Vector2.zero;
				return;
			}
		}

		Vector3 pos = mapCamera.transform.position;

		pos += new Vector3(0, inertion.y, 0);
		// The inspector curve sets the tween's easing.
		mapCamera.transform.DOMove(pos, duration).SetEase(curve);
	}

	public void AddLocation(MapLocation mapLocation)
	{
		// Re-adding a number replaces the stored location, so each number maps to one instance.
		if (locationsList.ContainsKey(mapLocation.number))
		{
			locationsList[mapLocation.number] = mapLocation;
		}
		else
		{
			locationsList.Add(mapLocation.number, mapLocation);
		}
	}

	public void RemoveLocation(MapLocation mapLocation)
	{
		locationsList.Remove(mapLocation.number);
	}

	public int IsVisible(Vector3 position)
	{
		float pointOnScreen = mapCamera.WorldToScreenPoint(position).y;
		// Returns 1 when the point is more than spawnOffset below the screen, -1 when it is that
		// far above, and 0 inside the band. Example: spawnOffset 2880 on a 1920-pixel screen gives
		// 0 for y from -2880 to just under 4800.
		if (pointOnScreen < -spawnOffset) return 1;
		if (pointOnScreen >= Screen.height + spawnOffset) return -1;
		return 0;
	}
    
	public bool CurrentLevelIsVisible()
	{
		if (currentLevel == null) return false;
		float currentlevelPosition = mapCamera.WorldToScreenPoint(currentLevel.transform.position).y;
		// The check is strict, so a level exactly on the bottom or top edge counts as not visible.
		return currentlevelPosition > 0 && currentlevelPosition < Screen.height;
	}

	public Vector3 GetScreenPosition(Vector3 position)
	{
		return mapCamera.WorldToScreenPoint(position);
	}

	public Vector3 GetWorldPoint(Vector3 screenPos)
	{
		return mapCamera.ScreenToWorldPoint(screenPos);
	}
    
	public bool IsAboveMiddle(Vector3 position)
	{
		float pointOnScreen = mapCamera.WorldToScreenPoint(position).y;
		return pointOnScreen > (Screen.height * 0.5f);
	}

	public MapLocation ShowNextLocation(MapLocation mapLocation)
	{
		int number = mapLocation.number + 1;
		// Returns null past the last location; an existing instance is returned as it is, without
		// being moved.
		if (number < 0 || number >= locations.Length) return null;
		MapLocation location;
		if (locationsList.ContainsKey(number))
		{
			location = locationsList[number];
		}
		else
		{
			location = locations[number];
			Transform newLocation = Instantiate(location.transform);
			newLocation.name = location.name;
			newLocation.parent = content;
			// Placement takes two steps. The root first goes to this location's next connector,
			// then shifts back by the distance from that point to its own previous connector, so
			// the two connectors meet. Example: if the previous connector sits 2 units below the
			// root, the root ends 2 units above the join.
			newLocation.position = mapLocation.nextLocationConnector.position;
			// Scale is reset before the offset is measured, because the connector's world position
			// depends on it.
			newLocation.localScale = Vector3.one;

			location = newLocation.GetComponent<MapLocation>();
			location.number = number;
			location.subWordInfo = worldInfo.GetSubWorldByIndex(number / Const.NUM_SUBWORLD, number % Const.NUM_SUBWORLD);
			var offset = location.previousLocationConnector.position - mapLocation.nextLocationConnector.position;
			newLocation.position -= offset;
		}
		// This method does not put the new instance into locationsList.
		return location;
	}

	public MapLocation ShowPreviuosLocation(MapLocation mapLocation)
	{
		int number = mapLocation.number - 1;
		if (number < 0 || number >= locations.Length) return null;
		MapLocation location;
		if (locationsList.ContainsKey(number))
		{
			location = locationsList[number];
		}
		else
		{
			location = locations[number];
			Transform newLocation = Instantiate(location.transform);
			newLocation.name = location.name;
			newLocation.parent = content;
			// Mirror of ShowNextLocation: here the new location's next connector is brought onto
			// this location's previous connector, and the scale is again reset before the offset
			// is measured.
			newLocation.position = mapLocation.previousLocationConnector.position;

			location = newLocation.GetComponent<MapLocation>();
			location.number = number;
			location.subWordInfo = worldInfo.GetSubWorldByIndex(number / Const.NUM_SUBWORLD, number % Const.NUM_SUBWORLD);
			newLocation.localScale = Vector3.one;
			var offset = location.nextLocationConnector.position - newLocation.position;
			newLocation.position -= offset;
		}
		return location;
	}

	public void ChangeBackground(MapLocation mapLocation)
	{
		// A location whose first level lies beyond the unlocked level gets the key with a _b
		// suffix. Keys use one-based world and sub-world numbers, so number 7 gives 2_3 or 2_3_b.
		if (locationLevelNumber[mapLocation.number] > AppFacade.Instance.GetDataManager().LevelData.UnlockedMapLevel)
		{
			EventDispatcher.TriggerEvent(GlobalEvents.BackgroundChanged, string.Format("{0}_{1}_b", mapLocation.number/Const.NUM_SUBWORLD + 1, mapLocation.number%Const.NUM_SUBWORLD + 1), (Action)null);
		}
		else
		{
			EventDispatcher.TriggerEvent(GlobalEvents.BackgroundChanged, string.Format("{0}_{1}", mapLocation.number/Const.NUM_SUBWORLD + 1, mapLocation.number%Const.NUM_SUBWORLD + 1), (Action)null); 
		}
		EventDispatcher.TriggerEvent(GlobalEvents.SubWorldChanged, mapLocation.subWordInfo);

	}

	public void OnMapAlphaChange(float alpha)
	{
		// Only registered locations receive the alpha, and they are visited through a copy of the
		// values.
		foreach (var locationValue in new List<MapLocation>(locationsList.Values))
		{
			locationValue.SetMapAlpha(alpha, 0.75f);
		}
	}

	public void SetCurrentLevel(MapBaseLevel level)
	{
		currentLevel = level;
	}

	public IEnumerator PlayUnlockLevelAnimation()
	{
		// Waits one fixed step before reading currentLevel and the registered locations.
		yield return new WaitForFixedUpdate();
		
		if (currentLevel != null)
		{
			// 相机移动时间
			var duration = 0.3f * (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel -
			                       AppFacade.Instance.GetDataManager().LevelData.UnlockedMapLevel - 1) + 0.8f;
			// Camera time grows by 0.3 s for each level between the map's unlocked level and the
			// current one. Example: CurrentAbsUnlockLevel 12 and UnlockedMapLevel 9 give 0.3 * 2 +
			// 0.8 = 1.4 s.
			AutoMoveCamera(currentLevel.transform.position, duration);
		}

		List<MapLocation> locationArray = new List<MapLocation>();
		foreach (var index in locationsList.Keys)
		{
			locationArray.Add( locationsList[index] );
		}

		// MapLocation itself serves as the comparer that orders the animations.
		locationArray.Sort(new MapLocation());

		for (int i = 0; i < locationArray.Count; i++)
		{
			// A location removed while earlier animations played is skipped, and each animation
			// finishes before the next one starts.
			if (locationsList.ContainsKey(locationArray[i].number))
			{
				yield return locationArray[i].PlayLevelUnlockedAnimation();
			}
		}



		// Records progress as shown, so the next call gets a camera time of 0.8 s unless
		// CurrentAbsUnlockLevel has grown.
		AppFacade.Instance.GetDataManager().LevelData.UnlockedMapLevel = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel - 1;
	}

	public void ResetOldPostion(float duration)
	{
		// Stops any fling before the map is rebuilt.
		inertion=Vector2.zero;
		Refresh();
	}

    public void OnPositionChanged()
    {
        foreach (var locationValue in new List<MapLocation>(locationsList.Values))
        {
            locationValue.OnPositionChanged();
        }
    }
    
    public void ShowOrHidenMap(bool show){
        content.gameObject.SetActive(show);
    }

    public override bool ShowAd()
    {
	    // Searches every active MapLocation under the root for the one named MapLocation_Start,
	    // and returns false when none is on the map.
	    var mapLocations = content.gameObject.GetComponentsInChildren<MapLocation>();
	    MapLocation startLocation = null;
	    foreach (var mapLocation in mapLocations)
	    {
		    if (mapLocation.name == "MapLocation_Start")
		    {
			    startLocation = mapLocation;
			    break;
		    }
	    }

	    if (startLocation != null)
	    {
		    adjustTransform(startLocation.previousLocationConnector, true);
		    return true;
	    }
	    return false;
    }


    public override void AdjustMaplocation()
    {
	    ShowAd();
    }

    public override void RemoveAd()
    {
		// Same search as ShowAd, but it calls adjustTransform with false.
		var mapLocations = content.gameObject.GetComponentsInChildren<MapLocation>();
		MapLocation startLocation = null;
		foreach (var mapLocation in mapLocations)
		{
			if (mapLocation.name == "MapLocation_Start")
			{
				startLocation = mapLocation;
				break;
			}
		}

		if (startLocation != null)
		{
			adjustTransform(startLocation.previousLocationConnector, false);
		}
	}
}
