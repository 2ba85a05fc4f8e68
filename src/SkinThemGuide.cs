/*
 * Shows the theme guide only once, the first time the SkinGuideShow event finds more skin themes
 * open than the count stored under SkinOpenNewNum.
 */
using UnityEngine;

public class SkinThemGuide : MonoBehaviour
{
    public GameObject ThemeGuide;

    private void Start()
    {
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.SkinGuideShow, SkinGuideShow);
    }

    private void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.SkinGuideShow, SkinGuideShow);
    }

    private void SkinGuideShow()
    {
        var SkinThemeOpenNum = AppFacade.Instance.GetDataManager().SkinData.GetSkinThemeOpenNum();
        var LastSkinThemeOpenNum = UPlayerPrefs.GetInt("SkinOpenNewNum");
        // flag is set only when a count was stored before (non-zero) and the current count is
        // higher: stored 3 and now 4 shows the guide, while stored 0 never does.
        var flag = false;
        if (LastSkinThemeOpenNum == 0)
        {
        }
        else if (SkinThemeOpenNum > LastSkinThemeOpenNum)
        {
            flag = true;
        }
        else
        {
        }

        var FirstSkinOpen = UPlayerPrefs.GetBool("IsFirstSkinOpen", false);
        // IsFirstSkinOpen is set after the guide is shown, so later events never show it again.
        if (!FirstSkinOpen && flag)
        {
            ThemeGuide.SetActive(true);
            UPlayerPrefs.SetBool("IsFirstSkinOpen", true);
            GDLog.Tutorial(10);
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.NewSkinStatusRefresh);
        }
    }

    public void CloseThemeGuide()
    {
        ThemeGuide.SetActive(false);
    }
}
