/*
 * Pages of a map (one sub-world each) side by side under content, one showing at a time. pageTo,
 * NextPage and PrevPage turn the pages and report the new page through OnPageChanged; turning past
 * the first or last page reports OnReachedEdge instead (true at the end). While disabled, swipes do
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PageScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public RectTransform content;
    public Action<int> OnPageChanged;
    public Action<bool> OnReachedEdge;

    private readonly List<GameObject> pages = new List<GameObject>();
    private bool isEnable = true;
    private Vector2 dragStart;

    public int CurPageIndex { get; private set; }

    public int PageCount
    {
        get { return pages.Count; }
    }

    private float PageWidth
    {
        get { return GetComponent<RectTransform>().sizeDelta.x; }
    }

    public void Init()
    {
        foreach (GameObject page in pages)
        {
            Destroy(page);
        }
        pages.Clear();
        CurPageIndex = 0;
        content.anchoredPosition = Vector2.zero;
    }

    public void AddPage(GameObject page)
    {
        RectTransform rt = page.GetComponent<RectTransform>();
        rt.SetParent(content, false);
        rt.anchoredPosition = new Vector2(pages.Count * PageWidth, 0);
        pages.Add(page);
    }

    public void pageTo(int index)
    {
        if (index < 0 || index >= pages.Count)
        {
            if (OnReachedEdge != null)
            {
                OnReachedEdge(index >= pages.Count);
            }
            return;
        }
        CurPageIndex = index;
        content.anchoredPosition = new Vector2(-index * PageWidth, content.anchoredPosition.y);
        if (OnPageChanged != null)
        {
            OnPageChanged(index);
        }
    }

    public void NextPage()
    {
        pageTo(CurPageIndex + 1);
    }

    public void PrevPage()
    {
        pageTo(CurPageIndex - 1);
    }

    public void SetEnable(bool enable)
    {
        isEnable = enable;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragStart = eventData.position;
    }

    /// <summary>
    /// A swipe to the left turns to the next page, to the right to the previous one.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isEnable)
        {
            return;
        }
        float dx = eventData.position.x - dragStart.x;
        if (dx < 0)
        {
            NextPage();
        }
        else if (dx > 0)
        {
            PrevPage();
        }
    }
}
