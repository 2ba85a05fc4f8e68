// The daily puzzle's objects beyond those of a level scene, as its scene and prefab files hold them: the butterfly
// prefab (Flower and its Animator) that DailyGame puts on the cells, the CenterPoint of the progress bar that caught
// butterflies fly to, and the gift box of the daily win dialog (GiftBoxlightani with its Text, Gift and GiftBGpar, and
// the gift sprites); on the map, the daily panel's play button, today's three stars in it and its star effect, hidden
// until a win, and the label of the coin balance on the kept coin icon.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void DailyLevel()
    {
        Level(typeof(DailyGame));
        var game = Object.FindObjectOfType<DailyGame>();
        game.ButterflyGameObject = MapPrefab(game.ButterflyGameObject, typeof(Animator), typeof(Flower));
        var flower = game.ButterflyGameObject.GetComponent<Flower>();
        Object.DestroyImmediate(flower.Animatorself.gameObject);
        Object.DestroyImmediate(flower.recttransform.gameObject);
        flower.Animatorself = flower.GetComponent<Animator>();
        flower.recttransform = (RectTransform)flower.transform;
        Child(game._dailyProgressComp.DailyGameObject, "CenterPoint");

        Dialog win = DialogPrefabs()[(int)DialogType.DailyRewardWinDialog];
        if (win.transform.Find("GiftBoxlightani") != null) return;
        Transform box = Engine.NewPrefab("GiftBoxlightani", win.transform).transform;
        Engine.NewPrefab("Text", box, typeof(Text));
        Engine.NewPrefab("Gift", box, typeof(Image));
        Engine.NewPrefab("GiftBGpar", box);
        ((DailyRewardWinDialog)win).Sprites = new[] { "coin", "multiHint", "specificHint", "normalHint" }.Select(Resources.Load<Sprite>).ToArray();
    }

    static void DailyPanel()
    {
        var select = Object.FindObjectOfType<DailySelectController>();
        Child(Object.FindObjectOfType<MapDailySlider>().content.gameObject, "Play", typeof(Button)).GetComponent<Button>().onClick
            .AddPersistentListener(select, "ClickPlay");
        select.getStarEffect.SetActive(false);
        select.todayStars.stars = Enumerable.Range(1, 3).Select(i => Child(select.todayStars.gameObject, "Star" + i, typeof(Image))).ToArray();
        foreach (GameObject star in select.todayStars.stars)
        {
            star.GetComponent<Image>().sprite = Resources.Load<Sprite>("star");
            star.SetActive(false);
        }
        // The coin balance's label, on the kept coin icon, where the coins that rewards give land.
        var coins = Object.FindObjectOfType<AdsOnSaleIconCtrl>();
        if (coins.transform.Find("Balance") == null) Child(coins.gameObject, "Balance", typeof(Text), typeof(CurrencyBallance));
    }
}
