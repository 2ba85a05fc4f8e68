/*
 * Lifts flower cells above the guide overlay. Init stores the words, collects flower cells through
 * FindFlowerCells and gives each cell its own Canvas and GraphicRaycaster. Each of those canvases
 * overrides sorting with order 10 on the UI sorting layer, so the cell draws and takes clicks
 * above the guide. OnDestroy turns override sorting back off on the same cells, which relies on
 * usefulList still holding what Init found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyMoreGuide : NoviceGuide
{
    public List<Cell> usefulList;

    List<Word> wordList = new List<Word>();
    // Use this for initialization
    void Start()
    {

    }

    public void Init(List<Word> _wordLis)
    {
        wordList = _wordLis;
        usefulList = FindFlowerCells();
        // An empty result leaves every cell on its parent canvas's sorting.
        if (usefulList != null && usefulList.Count > 0)
        {
            for (int i = 0; i < usefulList.Count; i++)
            {
                if (usefulList[i].hasFlower)
                {
                    Canvas usefulListCanvas = usefulList[i].gameObject.GetComponent<Canvas>();
                    if (usefulListCanvas == null)
                    {
                        usefulListCanvas = usefulList[i].gameObject.AddComponent<Canvas>();
                    }
                    // With overrideSorting on, the cell's canvas is sorted by its own layer and
                    // order instead of inheriting its parent canvas's.
                    usefulListCanvas.overrideSorting = true;
                    usefulListCanvas.sortingLayerName = "UI";
                    usefulListCanvas.sortingOrder = 10;
                    // A nested Canvas needs its own GraphicRaycaster for its graphics to receive
                    // pointer events.
                    usefulList[i].gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
                }
            }
        }
    }
    //触发一次引导后，恢复图层等级
    void OnDestroy()
    {
        if (usefulList != null && usefulList.Count > 0)
        {
            for (int i = 0; i < usefulList.Count; i++)
            {
                if (usefulList[i].hasFlower)
                {
                    Canvas usefulListCanvas = usefulList[i].gameObject.GetComponent<Canvas>();
                    if (usefulListCanvas == null)
                    {
                        usefulListCanvas = usefulList[i].gameObject.AddComponent<Canvas>();
                    }

                    usefulListCanvas.overrideSorting = false;
                }
            }
        }
    }



    /// <summary>
    /// Returns the flower cells of only the last word in the list that has any, not of all words.
    /// With words A (two flower cells) and B (one), the result is B's single cell. A null or empty
    /// word list, or no flower cells at all, gives an empty list.
    /// </summary>
    List<Cell> FindFlowerCells()
    {
        List<Cell> useful = new List<Cell>();
        if (wordList == null || wordList.Count == 0)
        {
            return useful;
        }

        foreach (Word word in wordList)
        {
            if (word.cellList == null || word.cellList.Count == 0)
            {
                continue;
            }

            List<Cell> usefulList = word.cellList.FindAll(x => x.hasFlower == true);
            BetaLog.Log.Info("----------- usefulList " + usefulList.Count);
            if (usefulList.Count > 0)
            {
                useful = usefulList;
            }
        }

        return useful;
    }


    // Update is called once per frame
    void Update()
    {

    }
}
