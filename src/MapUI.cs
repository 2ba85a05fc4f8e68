/*
 * Builds the chapter map with one ChapterPanel per chapter table row in the scroll content. The
 * chapter holding the highest unlocked level is unfolded and scrolled into view, and the back
 * button returns to the Login scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

/// <summary>MapUI.cs
/// 主要负责打开标签，关闭其它标签
/// <see cref="ChapterPanel"/>
/// </summary>
public class MapUI : MonoBehaviour
{
    private ScrollRect mapScroll;
    private ChapterPanel nowPanel;

    void Start()
    {
        mapScroll = GetComponentInChildren<ScrollRect>();

        var backBtn = GD.Seek<Button>(this, "BackButton");
        GDExtension.SetClick(backBtn, () =>
        {
            GDAudio.PlaySound();
            AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("Login");
        });

        var levels = GD.GetAllChapterData();
        var panelPrefab = Resources.Load<ChapterPanel>("Map/ChapterPanel");
        int level = GD.Level;
        // The current chapter comes from the one-based unlocked level, the same values each panel
        // uses for its locks and colors.
        int chapter = GD.GetChapter(level);
        foreach (var item in levels)
        {
            var go = Instantiate(panelPrefab, mapScroll.content);
            go.controller = this;
            go.Init(item, level, chapter);
            if (item.chapter == chapter)
            {
                nowPanel = go;
            }
        }

        if (nowPanel)
        {
            nowPanel.SetUnfold();
            StartCoroutine(MoveToPanel(nowPanel.transform as RectTransform));
        }

        GDAudio.PlayMusic("Word Garden_BGM");
    }

    private IEnumerator MoveToPanel(RectTransform panel)
    {
        // Waits one frame before reading the panel's position, then scrolls so the panel sits near
        // the top with a 20-unit margin.
        yield return null;
        mapScroll.content.anchoredPosition = new Vector2(mapScroll.content.anchoredPosition.x, panel.anchoredPosition.y * -1f - 20f);
    }

    public void FocusTo(ChapterPanel panel)
    {
        GDAudio.PlaySound();
        var oldPanel = nowPanel;
        // Tapping the open panel closes it and leaves none selected. Tapping another panel closes
        // the old one and opens the new one.
        var newPanel = nowPanel = nowPanel == panel ? null : panel;

        if (oldPanel)
        {
            oldPanel.Open = false;
        }
        if (newPanel)
        {
            newPanel.Open = true;
        }
    }

}
