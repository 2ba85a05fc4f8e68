/*
 * Holds the currently loaded word level: its word, answers, bonus words, layouts and butterfly
 * tuning. One of the Load entry points fills it from a classic, daily, butterfly or Halloween
 * source. Classic, daily and Halloween levels keep answers, bonus words and layouts as
 * DES-encrypted strings, which are decrypted and then split on '|' or parsed as JSON. Butterfly
 * levels arrive already structured. Each loader writes only the fields its source provides, so the
 * rest keep the previous level's values; a daily level, for example, leaves bonus words, cellType
 * and starTag as they were.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using BetaLog;

public class GameLevelData
{


    private string m_word;
    private List<string> m_extraWordList;
    private int m_moves;
    private int m_target;

    private int m_butterflyInitCount;
    private int m_butterflyMaxCount;
    private ItemLayout m_itemLayout;

    /// <summary>
    /// Set only by the classic loader.
    /// </summary>
    private int m_starTag;
    private int m_cellType;		//1:A,	2:AB


    public GameLevelData()
    {




    }


    /// <summary>
    /// Fetches the level from the DataManager by world, sub-world and level, then maps it with the
    /// classic LoadData overload.
    /// </summary>
    public  void LoadClassicGameLevel (int world, int subWorld, int level)
	{
		ClassicGameLevel gameLevel = AppFacade.Instance.GetDataManager ().GetGameLevel (world, subWorld, level);
		LoadData (gameLevel);
    }

	public  void LoadDailyGameLevel (int dailyLevel)
	{
    
        Debug.LogError("dev loaddailygamelevel");
        DailyGameLevel gameLevel = AppFacade.Instance.GetDataManager ().WordData.DailyWordLib.GetGameLevel (dailyLevel);
		LoadData (gameLevel);
	}



    /// <summary>
    /// The null checks only log; the lookup runs regardless.
    /// </summary>
    public void LoadButterFlyGameLevel(int levelindex)
    {
        if (AppFacade.Instance.GetDataManager().WordData == null)
            Debug.LogError("worddata null");
        if (AppFacade.Instance.GetDataManager().WordData.butterflyLevelData == null)
            Debug.LogError("worddata butterflywordinfo null");

        ButterflyLevel gameLevel = AppFacade.Instance.GetDataManager().WordData.butterflyLevelData.GetGameLevel(levelindex);
        ParseButterflyLevelData(gameLevel);
    }


    /// <summary>
    /// Loads the Halloween word library through CUtils when it is not loaded yet. If GetGameLevel
    /// gives null for the index, the last level is used, so index 45 in a 30-level list loads index
    /// 29.
    /// </summary>
    public void LoadHalloweenGameLevel(int levelindex)
    {
        if (AppFacade.Instance.GetDataManager().WordData == null)
            Debug.LogError("worddata null");
        if (AppFacade.Instance.GetDataManager().WordData.HalloweenWordLib == null)
            Debug.LogError("worddata butterflywordinfo null");

        if (AppFacade.Instance.GetDataManager().WordData.HalloweenWordLib == null)
        {
            AppFacade.Instance.GetDataManager().WordData.HalloweenWordLib = CUtils.GetHalloweenWordLib();

        }

        ButterFlyGameLevel gameLevel = AppFacade.Instance.GetDataManager().WordData.HalloweenWordLib.GetGameLevel(levelindex);
       

            if (gameLevel == null)
                gameLevel = AppFacade.Instance.GetDataManager().WordData.HalloweenWordLib.GetGameLevel(AppFacade.Instance.GetDataManager().WordData.HalloweenWordLib.gamelevellist.Count - 1);
        

        LoadHalloweenGameData(gameLevel);

    }

    /// <summary>
    /// A value of -1 in a numeric field keeps the current value, so moves -1 keeps the previous
    /// level's moves. itemLayout is parsed only when present, and cellType is forced to 1. The rate
    /// is copied into both ButterflyRate and tempButterflyRate.
    /// </summary>
    void LoadHalloweenGameData(ButterFlyGameLevel gameLevel)
    {

        m_word = gameLevel.word;
        answerList = XUtils.BuildListFromString<string>(DESEncrypt.DesDecrypt(gameLevel.answers), '|');
        if (gameLevel.bonusWords != string.Empty)
        {
            m_extraWordList = XUtils.BuildListFromString<string>(DESEncrypt.DesDecrypt(gameLevel.bonusWords), '|');
            foreach (var item in m_extraWordList)
            {
                Log.Error(item);
            }
        }
        if (gameLevel.moves != -1)
        {
            m_moves = gameLevel.moves;
        }

        if (gameLevel.target != -1)
        {
            m_target = gameLevel.target;
        }

        if (gameLevel.butterflyRate != -1)
        {
            tempButterflyRate= ButterflyRate = gameLevel.butterflyRate;
        }

        if (gameLevel.butterflyInitCount != -1)
        {
            m_butterflyInitCount = gameLevel.butterflyInitCount;
        }

        if (gameLevel.butterflyMaxCount != -1)
        {
            m_butterflyMaxCount = gameLevel.butterflyMaxCount;
        }

        if (!string.IsNullOrEmpty(gameLevel.itemLayout))
        {
            m_itemLayout = JsonConvert.DeserializeObject<ItemLayout>(DESEncrypt.DesDecrypt(gameLevel.itemLayout));
        }


        m_cellType = 1;
        answerLayout = JsonConvert.DeserializeObject<AnswerLayout>(DESEncrypt.DesDecrypt(gameLevel.answerLayout));



    }



	/// <summary>
	/// Sets cellType and starTag from the level, but leaves moves, target and all butterfly values
	/// untouched.
	/// </summary>
	private void  LoadData (ClassicGameLevel gameLevel)
	{
		m_word = gameLevel.word;
		answerList = XUtils.BuildListFromString<string> (DESEncrypt.DesDecrypt (gameLevel.answers), '|');
		if (gameLevel.bonusWords != string.Empty) {
			m_extraWordList = XUtils.BuildListFromString<string> (DESEncrypt.DesDecrypt (gameLevel.bonusWords), '|');
			foreach (var item in m_extraWordList) {
				Log.Error (item);
			}
		}
        answerLayout = JsonConvert.DeserializeObject<AnswerLayout>(DESEncrypt.DesDecrypt(gameLevel.answerLayout));
        m_cellType = gameLevel.cellType;
		m_starTag = gameLevel.starTag;

     
    }

	private void  LoadData (DailyGameLevel gameLevel)
	{
		m_word = gameLevel.word;
		answerList = XUtils.BuildListFromString<string> (DESEncrypt.DesDecrypt (gameLevel.answers), '|');
        answerLayout = JsonConvert.DeserializeObject<AnswerLayout>(DESEncrypt.DesDecrypt(gameLevel.answerLayout));


    }



    public ButterflyLevel butterflyLevel { get; set; }




    /// <summary>
    /// Builds answerList from answers followed by alonewords, skipping either list when null or
    /// empty; [A, B] and [C] give [A, B, C]. Bonus words and layout are taken by reference, and the
    /// level is kept so ResetButterflyRate can restore its initialComboRate.
    /// </summary>
    private void ParseButterflyLevelData(ButterflyLevel gameLevel)
    {

        m_word = gameLevel.word;


        List<string> all = new List<string>();

        if (gameLevel.answers != null&& gameLevel.answers.Count > 0)
        {

            foreach (var word in gameLevel.answers)
            {
                all.Add(word);
            }

        }
        if (gameLevel.alonewords != null && gameLevel.alonewords.Count > 0)
        {
            foreach (var word in gameLevel.alonewords)
            {
                all.Add(word);
            }
        }

        answerList = all;

        m_extraWordList = gameLevel.bonuswords;

        answerLayout = gameLevel.answerLayout;
        m_cellType = 1;
 
        ButterflyRate = gameLevel.butterflyLevelProp.initialComboRate;
        butterflyLevel = gameLevel;
    }



	/// <summary>
	/// Same field mapping as LoadHalloweenGameData, plus ButterflyLowestRate.
	/// </summary>
	private void LoadButterFlyGameData(ButterFlyGameLevel gameLevel)
	{

		m_word = gameLevel.word;
		answerList = XUtils.BuildListFromString<string>(DESEncrypt.DesDecrypt(gameLevel.answers), '|');
		if (gameLevel.bonusWords != string.Empty)
		{
			m_extraWordList = XUtils.BuildListFromString<string>(DESEncrypt.DesDecrypt(gameLevel.bonusWords), '|');
			foreach (var item in m_extraWordList)
			{
				Log.Error(item);
			}
		}
		if (gameLevel.moves != -1)
		{
			m_moves = gameLevel.moves;
		}

		if (gameLevel.target != -1)
		{
			m_target = gameLevel.target;
		}

        if (gameLevel.butterflyRate != -1)
        {
            tempButterflyRate = ButterflyRate = gameLevel.butterflyRate;
        }

        if (gameLevel.butterflyRate != -1)
        {
            ButterflyLowestRate = gameLevel.butterflyLowestRate;
        }


        if (gameLevel.butterflyInitCount != -1)
        {
            m_butterflyInitCount = gameLevel.butterflyInitCount;
        }

        if (gameLevel.butterflyMaxCount != -1)
        {
            m_butterflyMaxCount = gameLevel.butterflyMaxCount;
        }

        if (!string.IsNullOrEmpty(gameLevel.itemLayout)) {
            m_itemLayout = JsonConvert.DeserializeObject<ItemLayout>(DESEncrypt.DesDecrypt(gameLevel.itemLayout));
        }


        m_cellType = 1;
        answerLayout = JsonConvert.DeserializeObject<AnswerLayout>(DESEncrypt.DesDecrypt(gameLevel.answerLayout));
    }


	public string word {
		get {
			return m_word;
		}
	}

	/// <summary>
	/// Assigned only by the loaders, each of which installs a new list rather than editing the old
	/// one.
	/// </summary>
	public List<string> answerList {get;private set;}

	public AnswerLayout answerLayout {get;private set;}

	public List<string> extraWordList {
		get {
			return m_extraWordList;
		}
	}

	public int moves {
		get {
			return m_moves;
		}
	}
	
	public int target {
		get {
			return m_target;
		}
	}



    /// <summary>
    /// The public setter lets other code change the rate during a level; ResetButterflyRate
    /// restores the butterfly level's starting value.
    /// </summary>
    public int ButterflyRate { get; set; }

    public int ButterflyLowestRate { get; set; }

    /// <summary>
    /// Copy of the level's starting rate, set alongside ButterflyRate by the encrypted-source
    /// loaders.
    /// </summary>
    int tempButterflyRate { get; set; }


    /// <summary>
    /// Requires a butterfly level loaded through LoadButterFlyGameLevel; with none, butterflyLevel
    /// is null and this throws a NullReferenceException.
    /// </summary>
    public void ResetButterflyRate()
    {

        ButterflyRate = butterflyLevel.butterflyLevelProp.initialComboRate;
    }


    public int ButterflyInitCount
    {
        get
        {
            return m_butterflyInitCount;
        }
    }

    public int ButterflyMaxCount
    {
        get
        {
            return m_butterflyMaxCount;
        }
    }

    public ItemLayout itemLayout
    {
        get
        {
            return m_itemLayout;
        }
    }

	public int starTag {
		get {
			return m_starTag;
		}
	}

	public int cellType {
		get {
			return m_cellType;
		}
	}
	

}
