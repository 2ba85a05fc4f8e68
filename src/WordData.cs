/*
 * Holds the word libraries the game plays from. The classic library is loaded on first read
 * through CUtils.GetWordLibWithLanguage and then cached, while the other libraries are plain
 * properties set from outside.
 */
using BetaLog;
using UnityEngine;

public class WordData : IData
{
    ClassicWordLib _wordLib;

    public WordData()
    {
    }

    public void Initilize()
    { }

    public ClassicWordLib wordLib
    {
        get
        {
            if (_wordLib == null)
            {
                _wordLib = CUtils.GetWordLibWithLanguage();
            }
            return _wordLib;
        }
        // Assigning null makes the next read load the library again.
        set { _wordLib = value;
        }
    }

    public ClassicWordLib AttatchWordLib { get; set; }
    public DailyWordLib DailyWordLib{get;set;}
    public ButterFlyWordLib ButterFlyWordLib { get; set; }
    public ButterFlyWordLib HalloweenWordLib { get; set; }
    public ButterflyLevelData butterflyLevelData { get; set; }
    
}
