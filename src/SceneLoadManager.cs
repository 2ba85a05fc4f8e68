/*
 * Drives scene changes and their side effects. LoadSceneAsync works in two steps around
 * sceneNameBuffer: a request for a name that differs from the buffered one records it and starts
 * the matching loading animation, and a repeated request for the same name loads the scene.
 * Additive loads also update the buffer. After any scene load, OnLevelFinishedLoading saves
 * preferences, releases the texture and dialog caches, and fires SceneChanged after a delay. The
 * main and additive loads chain through callbacks, and fields holding the running operations cause
 * overlapping requests to be dropped.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using EventUtil;
using UnityEngine.UI;
using System.Collections.Generic;
// 场景加载异步过程管理类
public class SceneLoadManager : MonoBehaviour {

	/// <summary>
	/// Last scene name requested through LoadSceneAsync or loaded additively. Because it starts as
	/// "PlayScene", the first request for "PlayScene" loads at once without an animation.
	/// </summary>
	string sceneNameBuffer = "PlayScene";
	string m_SceneName = "Init";

    /// <summary>
    /// The single-mode load in progress. LoadSceneAsync ignores new requests while it is
    /// unfinished.
    /// </summary>
    private AsyncOperation _sceneAsyncOperation;
	private AsyncOperation _unloadAddtiveAsync;

    private AsyncOperation _loadaddtiveAsync;

    public string SceneName {
		get {
			return m_SceneName;
		}
		set {
			m_SceneName = value;
		}
	}

    public AsyncOperation AddtiveAsync
    {
        get{ return _loadaddtiveAsync; }
    }

	/// <summary>
	/// Scene callbacks are added while enabled and removed on disable, so a disabled manager does
	/// not react to scene events.
	/// </summary>
	void OnEnable () 
	{
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
		SceneManager.sceneUnloaded += SceneUnload;
    }
	
	void OnDisable () 
	{
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
		SceneManager.sceneUnloaded -=SceneUnload;
	}

	/// <summary>
	/// Runs on every scene unload, additive ones included, and tags the player only when the data
	/// manager and its business data exist.
	/// </summary>
	public void SceneUnload(Scene scene) {
		if (AppFacade.Instance.GetDataManager () == null) {
			return;
		}
		if (AppFacade.Instance.GetDataManager ().BusinessData == null) {
			return;
		}
		AppFacade.Instance.GetDataManager ().BusinessData.TaggingPlayer ();

	}

    /// <summary>
    /// Loads directly: no animation, no buffer update and no check for a load already in progress.
    /// </summary>
    public void LoadScene(string sceneName) {
        CheckDialogCloseInSceneChange();
		SceneManager.LoadSceneAsync(sceneName);
	}

    public void LoadSceneAsync(string sceneName,LoadSceneMode loadSceneMode = LoadSceneMode.Single) {
        CheckDialogCloseInSceneChange();

        // This guard runs after dialogs are closed, so a dropped request still closes them.
        if ((_sceneAsyncOperation != null) && _sceneAsyncOperation.isDone == false) {
			return;
		}
			
        // Example: with "Map" buffered, a call for "Game" stores "Game" and starts an animation
        // without loading anything. A second call for "Game" then takes the else branch and loads
        // it.
        if(sceneName != sceneNameBuffer)
        {
            sceneNameBuffer = sceneName;

            // Butterfly transitions are checked first, so a move that fits both the butterfly and
            // the Halloween rules plays the butterfly animation.
            if(GetLoadingAnimType(sceneName))
            {
                StaticUI.Instance.butterflyMapLoading.PlayLoadingStart(sceneName);
            }
            else if(GetHalloweenLoadingAnimType(sceneName))
            {
                StaticUI.Instance.halloweenMapLoading.PlayLoadingStart(sceneName);
            }
            else
            {
                StaticUI.Instance.loadingScript.StartAni(sceneName);
            }
        }
        else
        {
            sceneNameBuffer = sceneName;
            _sceneAsyncOperation = SceneManager.LoadSceneAsync(sceneName,loadSceneMode);
        }




    }
    /// <summary>
    /// Runs for every loaded scene, additive ones included. NewSceneIsLoaded fires at once, but
    /// only when the loading overlay's raycast is enabled, and that case also raises the
    /// SceneChanged delay from 1 to 5 seconds.
    /// </summary>
    private void OnLevelFinishedLoading (Scene scene, LoadSceneMode mode)
	{
        CPlayerPrefs.Save();

        float delaytime = 1f;
        if (StaticUI.Instance.loadingScript.GetRayCastEnable ()) {

			EventDispatcher.TriggerEvent(GlobalEvents.NewSceneIsLoaded);
			delaytime = 5f;
		}
		
        PromoteController.Instance.OnLevelFinishedLoading(scene,mode);

		// The texture cache is destroyed on each scene load, so textures from the previous scene
		// must not be used afterwards.
		AppFacade.Instance.GetResourceManager().Release();
		DialogController.instance.Release();
		Timer.Schedule(this, delaytime, () => {
			EventDispatcher.TriggerEvent (GlobalEvents.SceneChanged);
		});

	}

	/// <summary>
	/// Unity scene-loaded message, handled by scene name. Only the map scene has an action.
	/// </summary>
	void OnLevelWasLoaded (int level) {

		switch (SceneManager.GetActiveScene().name) {

		case SceneDefine.LOGIN_SCENE:
			break;
        case SceneDefine.MAP_SCENE:
            AppFacade.Instance.GetEventQuestManager().GoToMapScene();


            break;
		case SceneDefine.GAME_SCENE:
            break;
		}

	}


    public void GoReStartGame()
	{
		SceneManager.LoadSceneAsync(SceneDefine.LOGIN_SCENE);
	}

    void CheckDialogCloseInSceneChange()
    {
        if (DialogController.instance.current != null)
        {
            DialogController.instance.current.Close();
        }

        DialogController.instance.Release();
    }

   /// <summary>
   /// True when entering the butterfly map from any scene except the butterfly game scene, or when
   /// leaving the butterfly map for any scene except that one.
   /// </summary>
   private bool GetLoadingAnimType(string sceneName)
    {
       
        string activesceneName = SceneManager.GetActiveScene().name;
        if(sceneName==PreloadDefine.MAP_BUTTERFLY_SCENE && activesceneName != PreloadDefine.BUTTERFLY_SCENE)
        {
            return true;
        }

         if(activesceneName == PreloadDefine.MAP_BUTTERFLY_SCENE && sceneName != PreloadDefine.BUTTERFLY_SCENE)
        {
            return true;
        }
       
        return false;
            
    }
    /// <summary>
    /// True when either the target scene or the current scene is one of the two Halloween scenes.
    /// </summary>
    private bool GetHalloweenLoadingAnimType(string sceneName)
    {
       
        string activesceneName = SceneManager.GetActiveScene().name;
        if(sceneName==PreloadDefine.COMMON_HALLOWEEN_MAP ||sceneName == PreloadDefine.COMMON_HALLOWEEN_GAMESCENE)
        {
            return true;
        } 
        if(activesceneName == PreloadDefine.COMMON_HALLOWEEN_MAP || activesceneName == PreloadDefine.COMMON_HALLOWEEN_GAMESCENE)
        {
            return true;
        }

        
        return false;
    }
   /// <summary>
   /// Returns a label for the current scene, or the string "null" for a scene not listed here.
   /// </summary>
   public string GetActiveSceneName()
   {
         string targetName ="null";
       switch (SceneManager.GetActiveScene().name) {

		case SceneDefine.GAME_SCENE:
			 return "normal";
            

         case PreloadDefine.DAILY_SCENE:
             return "daily";


        case PreloadDefine.BUTTERFLY_SCENE:
            return "butterfly_common";


        case SceneDefine.MAP_SCENE:
            return "normal_map";
            

        case PreloadDefine.MAP_BUTTERFLY_SCENE :
            return "butterfly_map";  
           

        case SceneDefine.LOGIN_SCENE :

            return "login";


        case SceneDefine.LOADIND_SCENE :

            return "init";

        case PreloadDefine.COMMON_HALLOWEEN_MAP :
			return "Halloween_map";
			

        case PreloadDefine.COMMON_HALLOWEEN_GAMESCENE :
			
            return "Halloween";
			
		}
        return targetName;
   }

    /// <summary>
    /// 异步加载主场景
    /// </summary>
	public void LoadMainSceneAsync(string sceneName, System.Action loadCallback)
    {
        // For "SkinScene", the load waits until the loading animation calls back; every other
        // scene loads at once without an animation.
        if ("SkinScene".Equals(sceneName))
        {
            StaticUI.Instance.loadingScript.StartAni(sceneName,()=> {

                base.StartCoroutine(LoadMainSceneCoroutine(sceneName, loadCallback));
            });
        }
        else
        {
            base.StartCoroutine(LoadMainSceneCoroutine(sceneName, loadCallback));
        }
    }

    /// <summary>
    /// 异步加载场景协程
    /// </summary>
    /// <returns>The main scene coroutine.</returns>
    private IEnumerator LoadMainSceneCoroutine(string sceneName, System.Action loadCallback)
    {
        // Sets the field that LoadSceneAsync checks, so a LoadSceneAsync call made during this
        // load is dropped.
        _sceneAsyncOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        yield return _sceneAsyncOperation;
        if (loadCallback != null)
        {
            loadCallback();
        }
    }
    /// <summary>
    /// 异步加载附加的场景（在原场景基础上添加上的，即添加加载）
    /// </summary>
    public void LoadAddtiveSceneAsync(string sceneName, System.Action loadCallback)
    {
        base.StartCoroutine(LoadAddtiveSceneCoroutine(sceneName, loadCallback));
    }

    private IEnumerator LoadAddtiveSceneCoroutine(string sceneName, System.Action loadCallback)
    {
        _loadaddtiveAsync = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        yield return _loadaddtiveAsync;
        // Buffering the additive scene's name means a later LoadSceneAsync call for it loads
        // directly, without an animation.
        sceneNameBuffer = sceneName;
        if (loadCallback != null)
        {
            loadCallback();
        }
    }

    //加载主场景后，在原场景后面添加上。
    public void LoadMainAndAddtiveSceneAsync(string mainScene, string addtiveScene, System.Action loadCallback) {
        // The additive scene starts only after the main scene finishes; a single-mode load started
        // afterwards would unload it.
        LoadMainSceneAsync(mainScene, () => {
            LoadAddtiveSceneAsync(addtiveScene, loadCallback);
        });
    }

    /// <summary>
    /// 重新加载附加场景
    /// </summary>
    /// <param name="addtiveScene">Addtive scene.</param>
    /// <param name="loadCallback">Load callback.</param>
    public void ReLoadAddtiveSceneAsync(string addtiveScene, System.Action loadCallback)
    {
        // Drops the request while an unload or an additive load is still running, so two reloads
        // never overlap.
        if ((_unloadAddtiveAsync != null && _unloadAddtiveAsync.isDone == false) || (_loadaddtiveAsync != null && _loadaddtiveAsync.isDone == false))
        {
            return;
        }
        base.StartCoroutine(ReloadAddtiveSceneAsync(addtiveScene, loadCallback));
    }
    /// <summary>
    /// 异步先卸载已存在的场景，再重新额外加载场景
    /// </summary>
    /// <returns>The main scene coroutine.</returns>
    private IEnumerator ReloadAddtiveSceneAsync(string addtiveScene, System.Action loadCallback)
    {
        // Unloading first keeps only one copy of the scene, and the additive load starts once the
        // unload has completed.
        _unloadAddtiveAsync = SceneManager.UnloadSceneAsync(addtiveScene);
        yield return _unloadAddtiveAsync;
        _loadaddtiveAsync = SceneManager.LoadSceneAsync(addtiveScene, LoadSceneMode.Additive);
        yield return _loadaddtiveAsync;
        if (loadCallback != null)
        {
            loadCallback();
        }
    }



    

    
}
