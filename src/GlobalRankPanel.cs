/*
 * Hosts a rank panel that switches between a global view and a local friends view. Each view is
 * instantiated on first use and afterwards hidden or shown through its CanvasGroup. Start shows
 * the global view and sends events to hide the banner and the red dot. Close plays the hide
 * animation, shows the banner and red dot again and closes the activity canvas after 0.5 s.
 * ClickToggle shows only the button for the selected toggle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using EventUtil;
using BetaLog;
using DG.Tweening;
using Random = UnityEngine.Random;
using Com.BDFramework.BeatyEliminate;

public class GlobalRankPanel : ActivityPanel {
    [SerializeField]
    private UnityEngine.GameObject gloPanel;
    [SerializeField]
    private UnityEngine.GameObject localPanel;
    [SerializeField]
    private Transform content;
    GameObject currentPanel;
    [SerializeField]
    private Toggle[] toggles;
    [SerializeField]
    private GameObject[] buttons;
    private MapSidebar mapSidebar;
    public Animator anim;
    /// <summary>
    /// Index of the view the toggles last picked; starts at 0 to match the global view that Start
    /// shows.
    /// </summary>
    int currentIndex = 0;

    GameObject temp_gloPanel;
    GameObject temp_localPanel;
    private int currentpanelNum = -1;
    public string tempRankInfo = string.Empty;

    /// <summary>
    /// Ignores the bool and reads the toggles instead: it switches only when a toggle is on and its
    /// index differs from currentIndex, so turning a toggle off or picking the current view does
    /// nothing.
    /// </summary>
    public void ClickGlobleRank(bool change)
    {
        if (toggles[0].isOn && currentIndex != 0)
        {
            currentIndex = 0;
            SetGloPanel(0);
        }
        if (toggles[1].isOn && currentIndex != 1)
        {
            currentIndex = 1;
            SetGloPanel(1);
        }
    }

    public override void SetNecessaryElement(MapSidebar mapsidebar)
    {
        mapSidebar = mapsidebar;
    }

    private void Start()
    {
        SetGloPanel(0);
        EventDispatcher.TriggerEvent(GlobalEvents.HideBanner);
        anim.SetTrigger("show");
        EventDispatcher.TriggerEvent(GlobalEvents.RedDot, false);
    }

    /// <summary>
    /// Index 0 hides the local view and shows or creates the global one; any other index does the
    /// reverse. A view is instantiated only while its cached copy is null, so its state is kept
    /// across switches.
    /// </summary>
    void SetGloPanel(int index)
    {
        if (currentpanelNum != index)
        {
            currentPanel = null;
            if (index == 0)
            {
                if (temp_localPanel != null)
                {
                    CanvasGroup cg = temp_localPanel.GetComponent<CanvasGroup>();
                    cg.alpha = 0;
                    cg.blocksRaycasts = false;
                }
                if (temp_gloPanel != null)
                {
                    currentPanel = temp_gloPanel;
                    CanvasGroup cg = currentPanel.GetComponent<CanvasGroup>();
                    cg.alpha = 1;
                    cg.blocksRaycasts = true;
                }
                else
                {
                    currentPanel = Instantiate(gloPanel);
                    temp_gloPanel = currentPanel;
                }

            }
            else
            {
                if (temp_gloPanel != null)
                {
                    CanvasGroup cg = temp_gloPanel.GetComponent<CanvasGroup>();
                    cg.alpha = 0;
                    cg.blocksRaycasts = false;
                }
                if (temp_localPanel != null)
                {
                    CanvasGroup cg = temp_localPanel.GetComponent<CanvasGroup>();
                    cg.alpha = 1;
                    cg.blocksRaycasts = true;
                    currentPanel = temp_localPanel;
                }
                else
                {
                    currentPanel = Instantiate(localPanel);
                    temp_localPanel = currentPanel;
                }
                // Runs on every switch to the local view, passing the sidebar set through
                // SetNecessaryElement.
                currentPanel.GetComponent<LocalFriendsPanel>().SetNecessary(mapSidebar);

            }
            // Reparented under this panel on every switch, cached views included; false keeps each
            // view's local layout.
            currentPanel.transform.SetParent(transform, false);
        }
    }

    /// <summary>
    /// Activates the button at buttonindex and deactivates the rest; an index outside the array
    /// hides them all.
    /// </summary>
    public void ClickToggle(int buttonindex)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttonindex == i)
            {
                buttons[i].SetActive(true);
            } else
            {
                buttons[i].SetActive(false);
            }
        }
    }

    public void Close()
    {
        anim.SetTrigger("hide");
        Sound.instance.Play(Sound.Others.PanelClose, 1);
        CUtils.ShowBanner();
        Timer.Schedule(this, 0.5f, () =>
        {
            // The canvas is looked up when the timer fires, and closing is skipped if none is
            // found.
            MapActivityCanvas mapActivityCanvas = FindObjectOfType<MapActivityCanvas>();
            if (mapActivityCanvas)
            {
                mapActivityCanvas.ClosePanel();
            }
        });
        EventDispatcher.TriggerEvent(GlobalEvents.RedDot, true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Log.Info(">>>> grank OnDestroy");
        // Sends ShowBanner on destruction, matching the HideBanner sent in Start.
        EventDispatcher.TriggerEvent(GlobalEvents.ShowBanner);
    }
    
}
