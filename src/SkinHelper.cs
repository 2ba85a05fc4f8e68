/*
 * Central table of prefab names and relative child paths used to find pieces of skinned UI. Each
 * region names one prefab and the transform paths of its parts, such as count labels, coin costs,
 * lock images, half-price timers and effects. The static helpers build bundle asset paths under a
 * skin folder: Prefab and Texture paths default to the original skin, and Scene paths need an
 * explicit skin name.
 */
using UnityEngine;

public class SkinHelper
{
    /*********************** Unity Prefab Path Common For All SkinTheme ****************/
    public const string EmptyPath = "";

#region NormalHintConfig
    public const string NormalHintName = "Skin_C_Hint_2";

    /// <summary>
    /// The normal, multi and specific hint prefabs share one layout, so their remaining-count,
    /// coin, lock and half-time paths repeat the same strings. A change to that layout has to be
    /// made in each region.
    /// </summary>
    public const string NormalHintSkillCountObjectPath = "AniPack/remainCount";

    public const string NormalHintRemainCountTextPath = "AniPack/remainCount/Text";

    /// <summary>
    /// Defined as properties so that the cost text path is derived from the coins path.
    /// NormalHint_CostTextPath therefore reads "AniPack/coins/Text".
    /// </summary>
    public static string NormalHintCoinsObjectPath
    {
        get { return "AniPack/coins"; }
    }

    public static string NormalHint_CostTextPath
    {
        get { return NormalHintCoinsObjectPath + "/Text"; }
    }

    public const string HintImagePath = "AniPack/SkillImage";

    public const string LockImagePath = "AniPack/lock";

    public const string NormalHintHalfTimeText = "AniPack/RubyBack/HintTime";

    public const string NormalHintHintHalfObject = "AniPack/RubyBack";
#endregion

#region ShuffleConfig
    public const string ShuffleSkillName = "Skin_C_Shuffle";
#endregion

#region MultiHitConfig
    /// <summary>
    /// Hint_3 names the multi hint and Hint_1 names the specific hint; the normal hint uses Hint_2.
    /// </summary>
    public const string MultiHintName = "Skin_C_Hint_3";

    public const string MultiHintRemainCountTextPath = "AniPack/remainCount/Text";

    public const string MultiHintSkillCountObjPath = "AniPack/remainCount";

    public const string MultiHintCoinsObjPath = "AniPack/coins";
    
    public const string MultiHintCostTextPath = "AniPack/coins/Text";

    public const string MultiHintClickEffectPath = "Effect_Play_Hint1_1";

    public const string MultiHintUnlockImage = "AniPack/lock";

    public const string MultiHintImage = "AniPack/HintImg";

    public const string MultiHintHalfTimeText = "AniPack/RubyBack/HintTime";

    public const string MultiHintHalfObj = "AniPack/RubyBack";
#endregion

#region SpecificHintConfig
    /// <summary>
    /// The identifiers in this region are spelled "Secific" and are referenced by that spelling.
    /// </summary>
    public const string SecificHintName = "Skin_C_Hint_1";

    public const string SecificHintRemainCountPath = "AniPack/remainCount/Text";

    public const string SecificHintSkillCountObjPath = "AniPack/remainCount";

    public const string SecificHintCoinObjPath = "AniPack/coins";

    public const string SecificHintCostTextPath = "AniPack/coins/Text";

    public const string SecificHintEffectPath = "Effect_Play_Hint2";

    public const string SecificHintHalfTimeTextPath = "AniPack/RubyBack/HintTime";

    public const string SecificHintHalfObjPath = "AniPack/RubyBack";
#endregion

#region GiftConfig
    public const string GiftName = "Skin_C_Gift";

    public const string GiftClockTextPath = "RubyBack/Text_Clock";
#endregion

#region ExtraIcon
    public const string ExtraIconName = "Skin_A_ExtraIcon";

    public const string BonusWordFullEffectPath = "Glow_Bonus";

    public const string ExtraIconParentPath = "ExtraWordSlide/ExtraPack";

    public const string ExtraBtnPath = "";
#endregion

#region LevelTitleConfig
    public const string LevelName = "Skin_A_LevelName";
#endregion

#region ShopCoinConfig
    public const string RubyBalanceName = "Skin_A_RubyBalance";

    public const string RubyBalanceSaleIcon = "Image";

    public const string RubyBalanceAni = "";

    public const string RubyBalanceCoinTransform = "AniPack/Image/Ruby/coinFinalPos";

    public const string RubyBalanceShopCoinTransform = "AniPack/Image/Ruby";
#endregion

#region SetBtnConfig
    public const string SettingBtnName = "Skin_A_SettingButton";

    public const string SettingBtnPath = "";
#endregion

#region TVSlliderConfig
    public const string TVSlliderName = "Skin_C_TVSliderani";

    public const string TVSliderAniPath = "";

    public const string TVSliderNormalEffectPath = "Glow_TVSlider";

    public const string TVSliderAppearEffectPath = "Glow_TVSliderapper";
#endregion

#region cellConfig
    public const string CellName = "Skin_B_Cell_Img";

    public const string CellAnswerImagePath = "";

    public const string CelShinkImagePath = "ShinkImage";

    public const string CellLastWordImagePath = "LastwordImage";

    public const string CellAnswerImageRectPath = "";

    public const string CellShinkImageRectPath = "ShinkImage";

    public const string CellLastwordImageRectPath = "LastwordImage";

    public const string CellAnswerImageAni = "";

    public const string CellLetterText = "LetterText";
#endregion

    public const string PreviewSkinPath = "preview";

    public const string CommonSkinPath = "common";

    /// <summary>
    /// aAssetName is the skin folder. For example, GetPrefabPath("skin_03_preview", "3") gives
    /// "3/Prefab/skin_03_preview", and omitting the folder uses the original skin's folder.
    /// </summary>
    public static string GetPrefabPath(string aPrefabName, string aAssetName = BaseDataName.SkinOriginal)
    {
        return string.Format("{0}/Prefab/{1}", aAssetName, aPrefabName);
    }
    /// <summary>
    /// Same layout as GetPrefabPath, but under the Texture folder.
    /// </summary>
    public static string GetBlurTexturePath(string aTextureName, string aAssetName = BaseDataName.SkinOriginal)
    {
        return string.Format("{0}/Texture/{1}", aAssetName, aTextureName);
    }
    /// <summary>
    /// The argument order differs from the other helpers: the scene name comes first, and the skin
    /// name is required.
    /// </summary>
    public static string GetScenePath(string sceneName, string skinName)
    {
        return string.Format("{0}/Scene/{1}", skinName, sceneName);
    }
}
