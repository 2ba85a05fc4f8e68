/*
 * Word tracks the cells of one answer, whether all of them are shown, and the effects played on
 * them. WordCollector gathers distinct words a player tries during a level for analytics, but only
 * for the levels, dates and hours set in ReportWordData. Its constructor parses those settings
 * once. OnInit must run at the start of each level, Update advances the rate timer,
 * CollectReportWord filters and stores words, and ReportWordList posts them and then clears the
 * list.
 */
using System.Collections.Generic;
using System;
using BetaLog;
using UnityEngine;

public class Word
{
    public bool isHorizontal;
    public bool hasFind;
    public string answer;
    public List<Cell> cellList = new List<Cell>();

    public bool CheckHasFind()
    {
        // A word counts as found once no cell is unshown, so an empty cell list counts as found;
        // nothing here clears hasFind again.
        Cell tempcell = cellList.Find(s => { return !s.isShown; });
        if (tempcell == null)
        {
            hasFind = true;
        }
        return hasFind;
    }

    public void ExistAnimation()
    {
        foreach (var cell in cellList)
        {
            cell.CellPunch(isHorizontal);
        }
    }

    public void ShowPreCells()
    {
        foreach (var cell in cellList)
        {
            if (cell.itemEntity != null)
            {
                if (cell.itemEntity.itemID == "00")
                {
                    cell.ShowColor();
                }
            }
        }
    }
}

public class WordCollector
{
    private List<int> _levelList = new List<int>();
    private List<string[]> _timeList = new List<string[]>();
    private const float REPORT_MIN_INTERVEL = 0.5f;
    private const int REPORT_MIN_WORD_LENGTH = 2;
    public List<string> wordList = new List<string>();
    private float _tick;

    private bool _isCurrentLevelNeedToReportWordList;

    private string[] _dateList;

    /// <summary>
    /// The level setting uses "|" between "begin,end" ranges, so "10,12|30,31" gives 10, 11, 12, 30
    /// and 31. A range whose end is not above its begin adds nothing, and a part without a comma or
    /// with non-numbers is logged and skipped.
    /// </summary>
    public WordCollector()
    {
        string reportLevels = AppFacade.Instance.GetDataManager().ReportWordData.ReportWordlistAbslevel;
        string[] levels = reportLevels.Split('|');
        for (int i = 0; i < levels.Length; i++)
        {
            if (string.IsNullOrEmpty(levels[i]))
            {
                continue;
            }
            string[] level = levels[i].Trim().Split(',');
            int beginLevel = -1;
            int endLevel = -1;
            try
            {
                beginLevel = int.Parse(level[0]);
                endLevel = int.Parse(level[1]);
                if (endLevel > beginLevel)
                {
                    for (int j = beginLevel; j <= endLevel; j++)
                    {
                        _levelList.Add(j);
                    }
                }
            }
            catch (Exception)
            {
                Debug.LogError("level is not right : ");
            }
        }

        // Dates are two yyyyMMdd values joined by "-", and hours are a comma list of "HH:mm-HH:mm"
        // windows; IsInDate combines the two.
        _dateList = AppFacade.Instance.GetDataManager().ReportWordData.ReprotWordlistDate.Split('-');
        string[] timeQuantum = AppFacade.Instance.GetDataManager().ReportWordData.ReportWordlstsHour.Split(',');

        for (int i = 0; i < timeQuantum.Length; i++)
        {
            string[] quantum = timeQuantum[i].Split('-');
            _timeList.Add(quantum);
        }
    }

    public void OnInit()
    {
        wordList.Clear();
        // Starting the timer at the interval lets the level's first word pass the rate check.
        _tick = REPORT_MIN_INTERVEL;
        InitCurrentLevelReportWordList();
    }

    public void Update()
    {
        if (!_isCurrentLevelNeedToReportWordList)
        {
            return;
        }

        _tick += Time.deltaTime;
    }

    public void ReportWordList(string word)
    {
        if (_isCurrentLevelNeedToReportWordList)
        {
            BQAnalyse.PostUserWordListData(wordList, word);
        }

        wordList.Clear();
    }

    public void CollectReportWord(string word)
    {
        if (!_isCurrentLevelNeedToReportWordList)
        {
            return;
        }
        // Words tried less than 0.5 s apart are dropped, and each try resets the timer. Rapid
        // tries keep being dropped until 0.5 s pass without one.
        if (_tick < REPORT_MIN_INTERVEL)
        {
            _tick = 0f;
            return;
        }
        _tick = 0f;

        if (word.Length <= REPORT_MIN_WORD_LENGTH)
        {
            return;
        }
        // The size check runs before the add, so the list can reach 101 words.
        if (wordList.Count > 100)
        {
            return;
        }
        if (wordList.Contains(word))
        {
            return;
        }
        wordList.Add(word);
    }

    private void InitCurrentLevelReportWordList()
    {
        if (IsInDate() && AppFacade.Instance.GetDataManager().ReportWordData.ReportWordlist
            && _levelList.Contains(AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel))
        {
            _isCurrentLevelNeedToReportWordList = true;
            return;
        }
        _isCurrentLevelNeedToReportWordList = false;
    }

    private bool IsInDate()
    {
        if (_dateList.Length < 2)
        {
            return false;
        }

        for (int i = 0; i < _timeList.Count; i++)
        {
            if (_timeList[i].Length < 2)
            {
                return false;
            }

            // Each window joins the start date with its start time and the end date with its end
            // time. The check passes when today falls within the date range and the time of day
            // falls within the window, for example 10:30 inside 09:00-12:00. A window without a
            // "-" ends the search with false.
            string date1 = _dateList[0] + _timeList[i][0];
            string date2 = _dateList[1] + _timeList[i][1];

            try
            {
                DateTime dt1 = DateTime.ParseExact(date1, "yyyyMMddHH:mm", System.Globalization.CultureInfo.CurrentCulture);
                DateTime dt2 = DateTime.ParseExact(date2, "yyyyMMddHH:mm", System.Globalization.CultureInfo.CurrentCulture);
                if (dt1.Date <= DateTime.Now.Date && dt2.Date >= DateTime.Now.Date)
                {
                    if (dt1.TimeOfDay <= DateTime.Now.TimeOfDay && dt2.TimeOfDay >= DateTime.Now.TimeOfDay)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                Debug.LogError("datetime is error : date1 : " + date1 + "  date2 : " + date2);
                return false;
            }
        }
        return false;
    }
}
