/*
 * A horizontal scroll view that shows one page (one child of content, each as wide as the view) at
 * a time. pageTo jumps to a page and PageToAnimation slides there; a swipe snaps to the nearest
 * page when it ends and reports a changed page through OnPageChanged.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PageView : ScrollRect
{
    public Action<int> OnPageChanged;
    public float snapDuration = 0.2f;

    private int pageCount;
    private int curPage;
    private Coroutine sliding;

    private float PageWidth
    {
        get { return ((RectTransform)transform).rect.width; }
    }

    /// <summary>
    /// Counts the pages again after pages were added to or removed from content.
    /// </summary>
    public void ContentChildCountChanged()
    {
        pageCount = content.childCount;
    }

    public void pageTo(int index)
    {
        StopSliding();
        curPage = Clamp(index);
        content.anchoredPosition = new Vector2(-curPage * PageWidth, content.anchoredPosition.y);
    }

    public void PageToAnimation(int index, float duration)
    {
        StopSliding();
        curPage = Clamp(index);
        sliding = StartCoroutine(SlideCor(-curPage * PageWidth, duration));
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        StopSliding();
        base.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        int nearest = PageWidth > 0 ? Clamp(Mathf.RoundToInt(-content.anchoredPosition.x / PageWidth)) : curPage;
        bool changed = nearest != curPage;
        PageToAnimation(nearest, snapDuration);
        if (changed && OnPageChanged != null)
        {
            OnPageChanged(nearest);
        }
    }

    private int Clamp(int index)
    {
        if (pageCount == 0)
        {
            ContentChildCountChanged();
        }
        return Mathf.Clamp(index, 0, Mathf.Max(0, pageCount - 1));
    }

    private void StopSliding()
    {
        if (sliding != null)
        {
            StopCoroutine(sliding);
            sliding = null;
        }
    }

    private IEnumerator SlideCor(float targetX, float duration)
    {
        float fromX = content.anchoredPosition.x;
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            content.anchoredPosition = new Vector2(Mathf.Lerp(fromX, targetX, t / duration), content.anchoredPosition.y);
            yield return null;
        }
        content.anchoredPosition = new Vector2(targetX, content.anchoredPosition.y);
        sliding = null;
    }
}
