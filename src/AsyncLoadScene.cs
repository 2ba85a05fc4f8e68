/*
 * Runs the loading screen: Awake settles the interface language from saved settings, Start begins
 * loading SelectWorld in the background with activation held back, and a coroutine moves the fill
 * bar and percentage step by step. The new scene opens only when the appear animation, started at
 * 10%, finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using Spine.Unity;
using Spine;

public class AsyncLoadScene : MonoBehaviour
{

    public static string PlayerLanguage = "Player_Languages_info_word";

    public Image FillImage;

    public SkeletonAnimation animator;


    private AsyncOperation async;

    private bool hasPlayed = false;

    int nowProcess = 0;

	public Text progressText;

    void Awake()
    {
        Application.targetFrameRate = 30;
        animator.gameObject.SetActive(true);
        CPlayerPrefs.useRijndael(true);
        CheckLanguage();
    }
    
    void CheckLanguage()
    {
        var levelData = AppFacade.Instance.GetDataManager().LevelData;
        
        // A player with saved progress past the very start who has not been flagged as OldPlayer
        // is set to English; for example world 0, level 2, subworld 0 sums to 2. The flag is then
        // always set, so this override runs at most once per profile.
        if ((levelData.CurrentWorld + levelData.CurrentLevel + levelData.CurrentSubWorld > 1 || levelData.CurrentWorld == 1 || levelData.CurrentSubWorld == 1)
            && CPlayerPrefs.GetInt("OldPlayer", 0) == 0)
        {
            CPlayerPrefs.SetInt(PlayerLanguage, 0);//英语
        }
        CPlayerPrefs.SetInt("OldPlayer" , 1);// 1为老玩家
        // Stored index 1 maps to FR, 2 to DE and anything else to EN; with no stored index the
        // device language picks the code and its index is saved for the next launch.
        if (CPlayerPrefs.HasKey(PlayerLanguage))
        {
            int indexOfLanguage = CPlayerPrefs.GetInt(PlayerLanguage, 0);
            if (indexOfLanguage == 1)
            {
                Language.settings.defaultLangCode = "FR";
            }
            else if (indexOfLanguage == 2)
            {
                Language.settings.defaultLangCode = "DE";
            }
            else
            {
                Language.settings.defaultLangCode = "EN";
            }
            Language.SwitchLanguage();
        }
        else
        {
            if (Application.systemLanguage == SystemLanguage.French)
            {
                Language.settings.defaultLangCode = "FR";//法语
                CPlayerPrefs.SetInt(PlayerLanguage, 1);
            }
            else if (Application.systemLanguage == SystemLanguage.German)
            {
                Language.settings.defaultLangCode = "DE";//德语
                CPlayerPrefs.SetInt(PlayerLanguage, 2);
            }
            else
            {
                Language.settings.defaultLangCode = "EN";//其他一律英语
                CPlayerPrefs.SetInt(PlayerLanguage, 0);
            }
            Language.SwitchLanguage();
        }
    }

    // Use this for initialization
    void Start()
    {
        AppFacade.Instance.GetResourceManager().Initialize();
        StartCoroutine(loadScene());
        
    }

    IEnumerator loadScene()
    {
        yield return new WaitForSecondsRealtime(1.5f);
        async = SceneManager.LoadSceneAsync("SelectWorld");
        // Unity holds progress at 0.9 while activation is off, so the scene cannot switch before
        // the animation callback allows it.
        async.allowSceneActivation = false;
        StartCoroutine(Loading());
    }

    IEnumerator Loading()
    {
		while (!async.isDone)
        {
            if(async != null)
            {
                // The bar climbs one point per pass while it is at or below the real progress, so
                // at progress 0.5 it stops at 51 and waits.
                if (nowProcess <= async.progress * 100f)
                {
                    nowProcess += 1;
                    FillImage.fillAmount = nowProcess / 100f;
                    progressText.text = nowProcess + "%";
					if (nowProcess >= 10 && !hasPlayed) {
                        hasPlayed = true;
                        animator.AnimationState.SetAnimation(1, "appear", false).Complete += (obj) => {
                            async.allowSceneActivation = true;
                        };
                    }
                }
                // Once loading reaches 0.9, this second step carries the bar on toward 100 while
                // the scene waits for activation.
                if (async.progress >= 0.9f && nowProcess < 100)
                {
                    nowProcess += 1;
                    FillImage.fillAmount = nowProcess / 100f;
                    progressText.text = nowProcess + "%";
                }
                yield return new WaitForEndOfFrame();
            }
        }

    }
}
