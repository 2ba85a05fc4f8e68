/*
 * A vertical list that recycles its rows: only as many rows as fit the view (plus one) exist, each
 * a copy of the hidden row template with a UIWarpContentItem. When the content scrolls, rows that
 * leave the view take the indexes coming into it, and the list's callbacks fill them again.
 * AddItem and DelItem change the number of entries at an index and refill the rows from there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWarpContent : MonoBehaviour
{
    public GameObject goItemPrefab;
    public RectTransform content;
    public float cellHeight = 100f;
    public float spacing = 0f;

    /// <summary>
    /// Fills a row for the entry at the index it now shows.
    /// </summary>
    public Action<GameObject, int> onInitializeItem;
    /// <summary>
    /// Tells a row that its entry changed without changing its index.
    /// </summary>
    public Action<GameObject, int> onItemChange;

    private readonly List<UIWarpContentItem> items = new List<UIWarpContentItem>();
    private int dataCount;
    private int firstIndex;

    private float RowHeight
    {
        get { return cellHeight + spacing; }
    }

    public void Init(int count)
    {
        goItemPrefab.SetActive(false);
        dataCount = count;
        int rowCount = Mathf.Min(count, Mathf.CeilToInt(GetComponent<RectTransform>().rect.height / RowHeight) + 1);
        while (items.Count < rowCount)
        {
            GameObject row = Instantiate(goItemPrefab, content, false);
            row.SetActive(true);
            UIWarpContentItem item = row.GetComponent<UIWarpContentItem>() ?? row.AddComponent<UIWarpContentItem>();
            item.WarpContent = this;
            items.Add(item);
        }
        Refresh(FirstVisibleIndex(), true);
    }

    public Vector3 getLocalPositionByIndex(int index)
    {
        return new Vector3(0, -index * RowHeight, 0);
    }

    public void AddItem(int dataIndex)
    {
        dataCount++;
        RefreshFrom(dataIndex);
    }

    public void DelItem(int dataIndex)
    {
        dataCount--;
        RefreshFrom(dataIndex);
    }

    void Update()
    {
        int first = FirstVisibleIndex();
        if (first != firstIndex)
        {
            Refresh(first, false);
        }
    }

    private int FirstVisibleIndex()
    {
        int first = Mathf.FloorToInt(content.anchoredPosition.y / RowHeight);
        return Mathf.Max(0, Mathf.Min(first, dataCount - items.Count));
    }

    /// <summary>
    /// Rows from index on are filled again; the content keeps room for every entry.
    /// </summary>
    private void RefreshFrom(int index)
    {
        content.sizeDelta = new Vector2(content.sizeDelta.x, dataCount * RowHeight);
        for (int i = 0; i < items.Count; i++)
        {
            int rowIndex = firstIndex + i;
            items[i].gameObject.SetActive(rowIndex < dataCount);
            if (rowIndex >= index && rowIndex < dataCount)
            {
                items[i].Index = rowIndex;
            }
        }
    }

    /// <summary>
    /// Shows entries from first on; a row is filled again when its index changes, or always when forced.
    /// </summary>
    private void Refresh(int first, bool force)
    {
        firstIndex = first;
        content.sizeDelta = new Vector2(content.sizeDelta.x, dataCount * RowHeight);
        for (int i = 0; i < items.Count; i++)
        {
            int rowIndex = first + i;
            items[i].gameObject.SetActive(rowIndex < dataCount);
            if (rowIndex < dataCount && (force || items[i].Index != rowIndex))
            {
                items[i].Index = rowIndex;
            }
        }
    }
}
