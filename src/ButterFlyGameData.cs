/*
 * Holds the serializable data for butterfly word levels. ButterflyLevelData keeps the ordered
 * level list and returns a level by index. Its copy constructor builds independent objects through
 * a JSON round trip. Each ButterflyLevel carries its word, answer lists, a grid of items and
 * tuning values. Items are identified by the two-digit codes in ItemID, and each item subclass
 * forces its own code into typeID whatever code it was given.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

[Serializable]
public class ButterflyLevelData : WordLib
{
	public List<ButterflyLevel> butterflyLevelList = new List<ButterflyLevel>();

	public ButterflyDataInfo butterflyDataInfo = new ButterflyDataInfo();

	public ButterflyLevelData()
	{
	}

	public ButterflyLevelData(List<ButterflyLevel> list)
	{
		// The copy shares the ButterflyLevel objects with the given list; only the list itself is
		// new.
		butterflyLevelList.AddRange(list);
	}

	public ButterflyLevelData(ButterflyLevelData originalData)
	{
		// Serializing and deserializing yields new objects, so changing the copy leaves the
		// original untouched. Only these two fields are copied.
		string value = JsonConvert.SerializeObject(originalData.butterflyLevelList);
		string value2 = JsonConvert.SerializeObject(originalData.butterflyDataInfo);
		butterflyLevelList = JsonConvert.DeserializeObject<List<ButterflyLevel>>(value);
		butterflyDataInfo = JsonConvert.DeserializeObject<ButterflyDataInfo>(value2);
	}

	public ButterflyLevel GetGameLevel(int levelIndex)
	{
		// An index at or past the end returns null. A negative index passes this test and makes
		// the list indexer throw.
		if (butterflyLevelList.Count > levelIndex)
		{
			return butterflyLevelList[levelIndex];
		}
		return null;
	}
}
[Serializable]
public class ButterflyDataInfo
{
}
[Serializable]
public class ButterflyLevel
{
	public int index;

	public string word;

	public AnswerLayout answerLayout;

	public List<string> answers = new List<string>();

	public List<string> alonewords = new List<string>();

	public List<string> bonuswords = new List<string>();

	public Items items = new Items();

	public ButterflyLevelProp butterflyLevelProp = new ButterflyLevelProp();
}
[Serializable]
public class ButterflyLevelProp
{
	public int move;

	public int target;

	public int initialComboRate;

	public int comboRateIncrement;

	public int screenCount;

	public List<string> flyOrder = new List<string>();

	public ItemlevelProp normalButterflyProp = new ItemlevelProp();

	public ItemlevelProp hintButterflyProp = new ItemlevelProp();

	public ItemlevelProp moveButterflyProp = new ItemlevelProp();

	public ItemlevelProp coinButterflyProp = new ItemlevelProp();

	/// <summary>
	/// Counts how many of the four butterfly kinds add at least one item, giving 0 to 4. For
	/// example, normal 3, hint 0, move 1 and coin 0 gives 2.
	/// </summary>
	public int GetCountOfItemPropType()
	{
		int num = 0;
		if (normalButterflyProp.AddCount > 0)
		{
			num++;
		}
		if (hintButterflyProp.AddCount > 0)
		{
			num++;
		}
		if (moveButterflyProp.AddCount > 0)
		{
			num++;
		}
		if (coinButterflyProp.AddCount > 0)
		{
			num++;
		}
		return num;
	}
}
[Serializable]
public class ItemlevelProp
{
	public int AddCount;
}
[Serializable]
public class ItemID
{
	/// <summary>
	/// The same codes are written into typeID by the matching item subclasses below.
	/// </summary>
	public const string PreCell = "00";

	public const string NormalButterfly = "01";

	public const string HintButterfly = "02";

	public const string MoveButterfly = "03";

	public const string CoinButterfly = "04";
}
[Serializable]
public class GameItem
{
	public string typeID;

	public int row;

	public int col;

	public GameItem()
	{
	}

	public GameItem(string typeID, int row, int col)
	{
		this.typeID = typeID;
		this.row = row;
		this.col = col;
	}

	public GameItem Clone()
	{
		// A subclass instance clones to a plain GameItem that keeps the subclass's typeID, row and
		// column.
		return new GameItem(typeID, row, col);
	}
}
[Serializable]
public class Items
{
	public List<GameItem> ItemList = new List<GameItem>();
}
[Serializable]
public class PrecellItem : GameItem
{
	public PrecellItem()
	{
	}

	public PrecellItem(string typeID, int row, int col)
		: base(typeID, row, col)
	{
		// Overrides the typeID argument after the base constructor stores it. The parameterless
		// constructor leaves typeID unset.
		this.typeID = "00";
	}
}
[Serializable]
public class NormalButterfly : GameItem
{
	public NormalButterfly()
	{
	}

	public NormalButterfly(string typeID, int row, int col)
		: base(typeID, row, col)
	{
		this.typeID = "01";
	}
}
[Serializable]
public class HintButterflyItem : GameItem
{
	public HintButterflyItem()
	{
	}

	public HintButterflyItem(string typeID, int row, int col)
		: base(typeID, row, col)
	{
		this.typeID = "02";
	}
}
[Serializable]
public class MoveButterfly : GameItem
{
	public MoveButterfly()
	{
	}

	public MoveButterfly(string typeID, int row, int col)
		: base(typeID, row, col)
	{
		this.typeID = "03";
	}
}
[Serializable]
public class CoinButterfly : GameItem
{
	public CoinButterfly()
	{
	}

	public CoinButterfly(string typeID, int row, int col)
		: base(typeID, row, col)
	{
		this.typeID = "04";
	}
}
