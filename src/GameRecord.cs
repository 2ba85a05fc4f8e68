/*
 * Collects per-level play statistics and reports them through GDLog when a level succeeds or
 * fails. OnLevelStart zeroes the counters; the game then calls the event methods as words, hints,
 * purchases and catches happen, and OnUpdate adds frame time every frame. actName, set by
 * OnCorrectWord and OnUseHint, decides whether a later butterfly catch counts toward rows or
 * hints. For failures, SaveLocalFailedInfo stores a GameFailedInfo snapshot as JSON under
 * SYLARIOSave.GameFailedRecord, and RecoverLocalFailedInfo logs a stored snapshot and then clears
 * it.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 游戏记录
/// </summary>
public class GameFailedInfo
{
    /// <summary>
    /// Taken from GD.Level, while playLevel comes from GD.CurrentLevel.
    /// </summary>
    public int lastLevel;

    public int playLevel;

    public string userLayer;

    public bool isGameFinish;

    public int usedHint1;

    public int usedHint2;

    public int usedHint3;

    public int playTime;

    public int bonusWord;

    public int moves;

    public int totalRow;

    public int correctRow;

    public int catchRow;

    /// <summary>
    /// allBf is the status panel's target; catchBf, rowCatchBf and hintCatchBf are the catches
    /// counted in total, after rows and after hints.
    /// </summary>
    public int allBf;

    public int catchBf;

    public int rowCatchBf;

    public int hintCatchBf;

    public string bqScene;

    public int leftCoin;

    public int leftHint1;

    public int leftHint2;

    public int leftHint3;
}

public class GameRecord
{
    ButterFlyGame game;

    /// <summary>
    /// Holds "row" or "hint" from the latest correct word or hint; while it is empty, catches are
    /// added only to allCatch.
    /// </summary>
    private string actName = string.Empty;

    float playTime;

    int totalRow;

    int correctRow;

    int catchRow;

    /// <summary>
    /// Counts wrong words in a row: OnWrongWord raises it and OnCorrectWord resets it to 0, so
    /// three misses in a row give 3.
    /// </summary>
    int wrongRowCombo;

    int bonusWord;

    int allCatch;

    int rowCatch;

    int hintCatch;

    int usedCoins;

    int usedHint1;

    int usedHint2;

    int usedHint3;

    int buyMoveCount;

    public GameRecord(ButterFlyGame game)
    {
        this.game = game;
    }

    public void OnLevelStart()
    {
        this.playTime = 0f;
        this.totalRow = 0;
        this.correctRow = 0;
        this.catchRow = 0;
        this.wrongRowCombo = 0;
        this.bonusWord = 0;
        this.allCatch = 0;
        this.rowCatch = 0;
        this.hintCatch = 0;
        this.usedCoins = 0;
        this.usedHint1 = 0;
        this.usedHint2 = 0;
        this.usedHint3 = 0;
        this.buyMoveCount = 0;

        GDLog.LevelStart();
    }

    public void OnLevelSuccess()
    {
        // The cast truncates seconds, so 12.9 becomes 12.
        int playTimeInt = (int)this.playTime;
        // The flag is true when the catches reached the target, for example 12 caught against a
        // target of 10.
        GDLog.LevelSuccess(playTimeInt, allCatch >= game.statusPanel.target);
        GDLog.LevelSuccessCoin(usedCoins);
        GDLog.LevelCorrectWord(correctRow);
        GDLog.BQLevelOver(playTimeInt, true, true,
            totalRow, correctRow, catchRow, bonusWord, game.moves,
            allCatch, game.statusPanel.target, rowCatch, hintCatch);
        // The level-pass event is sent only when GD.Level equals GD.CurrentLevel.
        if (GD.Level == GD.CurrentLevel)
        {
            GDLog.FBLevelPass(GD.Level);
        }
        GD.UserLayer.OnLevelSuccess();
    }

    public void OnLevelFailed()
    {
        // Wrong words are totalRow minus correctRow, so 7 tried with 5 correct gives 2.
        GDLog.LevelFailed(allCatch, usedHint1, usedHint2, usedHint3, this.totalRow - this.correctRow, game.IsGameFinish());
        int playTimeInt = (int)this.playTime;
        GDLog.BQLevelOver(playTimeInt, false, game.IsGameFinish(),
            this.totalRow, this.correctRow, this.catchRow, this.bonusWord, game.moves,
            this.allCatch, game.statusPanel.target, this.rowCatch, this.hintCatch);
    }

    /// <summary>
    /// Overwrites any earlier stored record with the current counters, the game's moves and target,
    /// and the coins and hints left.
    /// </summary>
    public void SaveLocalFailedInfo()
    {
        GameFailedInfo info = new GameFailedInfo();
        info.lastLevel = GD.Level;
        info.playLevel = GD.CurrentLevel;
        info.userLayer = GD.UserLayer.Name;
        info.isGameFinish = game.IsGameFinish();
        info.usedHint1 = this.usedHint1;
        info.usedHint2 = this.usedHint2;
        info.usedHint3 = this.usedHint3;
        info.playTime = (int)this.playTime;
        info.bonusWord = this.bonusWord;
        info.moves = game.moves;
        info.totalRow = this.totalRow;
        info.correctRow = this.correctRow;
        info.catchRow = this.catchRow;
        info.allBf = game.statusPanel.target;
        info.catchBf = this.allCatch;
        info.rowCatchBf = this.rowCatch;
        info.hintCatchBf = this.hintCatch;
        info.bqScene = GDLog.GetBQScene();
        info.leftCoin = GD.Coin;
        info.leftHint1 = GD.Hint1;
        info.leftHint2 = GD.Hint2;
        info.leftHint3 = GD.Hint3;
        UPlayerPrefs.SetString(SYLARIOSave.GameFailedRecord, JsonConvert.SerializeObject(info));
        GDDebug.Print("FBPB GameRecord Save");
    }

    public void ClearLocalFailedInfo()
    {
        UPlayerPrefs.SetString(SYLARIOSave.GameFailedRecord, string.Empty);
        GDDebug.Print("FBPB GameRecord Clear");
    }

    /// <summary>
    /// A record is logged only when it deserializes to an object; the stored record is then
    /// cleared, so each saved record is reported once.
    /// </summary>
    public void RecoverLocalFailedInfo()
    {
        string str = UPlayerPrefs.GetString(SYLARIOSave.GameFailedRecord, string.Empty);
        GameFailedInfo info = JsonConvert.DeserializeObject<GameFailedInfo>(str);
        if (info != null)
        {
            GDLog.LevelFailed(info);
            GDLog.BQLevelOver(info);
            GDDebug.Print("FBPB GameRecord Recover");
        }
        ClearLocalFailedInfo();
    }

    public void OnCorrectWord()
    {
        this.actName = "row";
        this.totalRow++;
        this.correctRow++;
        this.wrongRowCombo = 0;
    }

    public void OnWrongWord()
    {
        this.totalRow++;
        this.wrongRowCombo++;
        GDLog.WordWrong();
        GDAd.TryShowWrongAdUI(this.wrongRowCombo);
    }

    public void OnPopMoreMove()
    {
        GDLog.MoreMovePoped();
    }

    /// <summary>
    /// The coin cost is read from the "buy_move" config when the purchase happens, and buyMoveCount
    /// numbers the purchases within the level.
    /// </summary>
    public void OnPurchaseMoreMove()
    {
        int coinNum = GD.Config("buy_move");
        this.usedCoins += coinNum;
        this.buyMoveCount++;
        GDLog.MoreMovePurchased(this.buyMoveCount);
        GDLog.BQUseCoinOrHint(GDBQ_ItemType.buymoves, this.wrongRowCombo, coinNum);
        GDLog.BQConsumeCoin(GDBQ_ItemType.buymoves);
        GDLog.BQRewardMove(GDBQ_RewardType.other, GD.Config("add_move"));
    }

    public void OnUpdate()
    {
        this.playTime += Time.deltaTime;
    }

    public void OnUseHint(int itemId, bool isCostCoin)
    {
        this.actName = "hint";
        int filledWordCount = 0;
        int wordListCount = game.wordList.Count;
        for (int i = 0; i < wordListCount; i++)
        {
            if (game.wordList[i].hasFind)
            {
                filledWordCount++;
            }
        }

        // The found-word percentage uses integer division, so 3 of 8 words found gives 37.
        // wordList must not be empty because its count is the divisor.
        GDLog.UseHint(itemId, this.allCatch, 100 * filledWordCount / wordListCount, this.wrongRowCombo, isCostCoin);
        int coinNum = GD.ItemConfig(itemId).item_price;
        if (isCostCoin)
        {
            this.usedCoins += coinNum;
        }
        switch (itemId)
        {
            // Only these three item ids are counted as hints 1 to 3. The item price is added to
            // usedCoins for every id when coins are paid.
            case 30201:
                this.usedHint1++;
                break;
            case 30301:
                this.usedHint2++;
                break;
            case 30401:
                this.usedHint3++;
                break;
        }

        GDBQ_ItemType bqItemType = GDLog.GetHintType(itemId, isCostCoin);
        GDLog.BQUseCoinOrHint(bqItemType, this.wrongRowCombo, coinNum);
        GDLog.BQConsumeCoin(bqItemType);
    }

    public void OnNewWord(bool isBonus)
    {
        if (isBonus)
        {
            this.bonusWord++;
        }
    }

    /// <summary>
    /// Every catch adds to allCatch; a catch after a correct word also counts one more caught row.
    /// </summary>
    public void OnCatchButterFly(int num)
    {
        this.allCatch += num;
        if (this.actName.Equals("row"))
        {
            GDDebug.Print("Row Catch:" + num);
            this.rowCatch += num;
            this.catchRow++;
        }
        else if (this.actName.Equals("hint"))
        {
            GDDebug.Print("Hint Catch:" + num);
            this.hintCatch += num;
        }
    }

    public int GetWrongCombo()
    {
        return this.wrongRowCombo;
    }
}
