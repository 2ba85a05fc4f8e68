/*
 * Builds and animates one collapsible chapter row on the level map. Init reads the collapsed
 * height from the prefab and fills the labels. For chapters up to the unlocked one, it also builds
 * a button per level inside a Viewport that starts at zero height. Tapping the row asks the MapUI
 * controller to focus it, and the Open setter then runs MovingUpdate, which grows or shrinks the
 * row and Viewport by the same amount each frame. Tapping an unlocked level spends a heart and
 * loads that level.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChapterPanel : MonoBehaviour
{
    /// <summary>
    /// Open colors are for levels before the unlocked one, Select for the unlocked level itself and
    /// Lock for later ones. TextColor1 tints the level number and TextColor2 the letters placed
    /// around it.
    /// </summary>
    [Header("Open")]
    public Color OpenImageColor;
    public Color OpenTextColor1;
    public Color OpenTextColor2;
    [Header("Select")]
    public Color SelectImageColor;
    public Color SelectTextColor1;
    public Color SelectTextColor2;
    [Header("Lock")]
    public Color LockImageColor;
    public Color LockTextColor;

    public bool Open
    {
        get => _open;
        set
        {
            _open = value;
            // A running MovingUpdate re-reads Open every frame, so flipping Open mid-animation
            // just reverses it, and no second coroutine starts.
            if (!isMoving)
                StartCoroutine(MovingUpdate());
        }
    }
    [HideInInspector]
    public MapUI controller;

    [HideInInspector]
    private bool _open = false;
    /// <summary>
    /// Collapsed height, captured in Init before any unfolding. Every height is this value plus a
    /// share of maxUnfoldHeight.
    /// </summary>
    private float panelHeight = 0f;
    private RectTransform mask;
    /// <summary>
    /// Stays 0 for locked chapters, which keeps the tap handler from opening them. mask is also set
    /// only for unlocked chapters, and SetUIPercent needs it.
    /// </summary>
    private float maxUnfoldHeight = 0f;
    /// <summary>
    /// Fold progress before easing, from 0 (closed) to 1 (open).
    /// </summary>
    private float foldPercet = 0f;
    private bool isMoving = false;

    ButterflyLevelData CSLevel => AppFacade.Instance.GetDataManager().WordData.butterflyLevelData;

    LevelData CSGame => AppFacade.Instance.GetDataManager().LevelData;

    public void Init(XlsxMap data, int unlockLevel, int unlockChapter)
    {
        panelHeight = (transform as RectTransform).sizeDelta.y;
        InitSelf(data, unlockLevel, unlockChapter);

        Button btnTemp = GetComponent<Button>();
        GDExtension.SetClick(btnTemp, () =>
        {
            if (maxUnfoldHeight > 0)
                controller.FocusTo(this);
        });
    }



    private void InitSelf(XlsxMap data, int unlockLevel, int unlockChapter)
    {
        var chapterNum = data.chapter;
        var uiGroup = transform.Find("UIGroup");

        var chapText = uiGroup.Find("ChapterText").GetComponent<Text>();
        chapText.text = "CHAPTER " + chapterNum;

        var levelText = uiGroup.Find("LevelText").GetComponent<Text>();
        levelText.text = data.start_level + "-" + data.end_level;

        var lockObj = uiGroup.Find("Lock");
        // The lock shows for chapters after the unlocked one and the medals for chapters before
        // it. The current chapter shows neither.
        lockObj.gameObject.SetActive(chapterNum > unlockChapter);

        var medals = uiGroup.Find("Medals");
        medals.gameObject.SetActive(chapterNum < unlockChapter);
        if (chapterNum <= unlockChapter)
        {
            // Five level buttons per row at 220 units a row: levels 21-32 give 12 buttons, 3 rows
            // and 660 units.
            int num = data.end_level - data.start_level + 1;
            int lineNum = Mathf.CeilToInt(num / 5f);
            maxUnfoldHeight = 220f * lineNum;

            var viewport = transform.Find("Viewport");
            viewport.GetComponent<RectTransform>().sizeDelta = new Vector2(viewport.GetComponent<RectTransform>().sizeDelta.x, 0f);
            mask = viewport as RectTransform;

            var levelGroup = viewport.Find("LevelGroup");
            var levelCell = Resources.Load<GameObject>("Map/LevelPoint");
            for (int i = 0; i < num; i++)
            {
                // levelNum is declared inside the loop, so each click lambda keeps its own level.
                int levelNum = data.start_level + i;
                bool hasUnlock = levelNum <= unlockLevel;
                var levelObj = Instantiate(levelCell, levelGroup);
                var btn = levelObj.GetComponentInChildren<Button>();
                var img = levelObj.GetComponentInChildren<Image>();
                var txt = levelObj.GetComponentInChildren<Text>();
                txt.text = levelNum.ToString();
                // Scales the number to fit 85 units: a text rect 170 wide gets scale 0.5, and
                // narrower rects stay at 1.
                float s = Mathf.Min(1f, 85f / txt.rectTransform.sizeDelta.x);
                txt.rectTransform.localScale = new Vector3(s, s, 1f);
                if (levelNum < unlockLevel)
                {
                    img.color = OpenImageColor;
                    txt.color = OpenTextColor1;
                }
                else if (levelNum > unlockLevel)
                {
                    img.color = LockImageColor;
                    txt.color = LockTextColor;
                }
                else
                {
                    img.color = SelectImageColor;
                    txt.color = SelectTextColor1;
                    InitGlow(btn.transform);
                }
                img.SetNativeSize();
                btn.interactable = hasUnlock;
                GDExtension.SetClick(btn, () => OnClickLevel(levelNum));

                // Word data is zero-based, hence levelNum - 1. Letters appear only for unlocked
                // levels that have data.
                var butterflyConfig = CSLevel.GetGameLevel(levelNum - 1);
                if (butterflyConfig != null && hasUnlock)
                {
                    //生成单词在外圈
                    int wordNum = butterflyConfig.word.Length;
                    // Letters sit evenly on a circle of radius 55, starting at the top and going
                    // clockwise because x uses sine and y uses cosine. Four letters land at
                    // (0,55), (55,0), (0,-55) and (-55,0).
                    float rad = Mathf.PI * 2f / wordNum;
                    float dis = 55f;
                    var txtOri = txt;
                    for (int j = 0; j < wordNum; j++)
                    {
                        var txtTemp = Instantiate(txtOri, levelObj.transform);
                        txtTemp.fontSize = 35;
                        txtTemp.text = butterflyConfig.word[j].ToString();
                        txtTemp.transform.localPosition = new Vector3(Mathf.Sin(j * rad) * dis, Mathf.Cos(j * rad) * dis, 0);
                        if (levelNum == unlockLevel)
                        {
                            txtTemp.color = SelectTextColor2;
                        }
                        else
                        {
                            txtTemp.color = OpenTextColor2;
                        }
                    }
                }
            }
        }
    }

    private void InitGlow(Transform parent)
    {
        var prefab = GD.Load<GameObject>("Map/LevelGlow");
        Instantiate(prefab, parent);
    }

    private void OnClickLevel(int level)
    {
        // Spends a heart on entry and writes the zero-based index back to LevelData before the
        // scene loads. With no hearts, the life purchase dialog opens instead.
        if (GD.Heart > 0)
        {
            GDAudio.PlaySound("Word Garden_HitPlay");
            GD.Heart--;
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.LifeCountChange);
            CSGame.gameMode = LevelData.GameMode.ButterFly;
            CSGame.ButterFlyLevelIndex = level - 1;
            SystemManager.Instance().FindModule<SkinSystem>().LoadMainSkinScene(null);
        }
        else
        {
            DialogController.instance.ShowDialog(DialogType.LifeBuyDialog, null);
            GDLog.MoreHeartPoped(false);
        }

    }

    private void SetUIPercent(float per)
    {
        // The row and its Viewport grow by the same amount: per 0.5 with maxUnfoldHeight 660 adds
        // 330 to both.
        float moreAdd = maxUnfoldHeight * per;

        RectTransform myself = transform as RectTransform;
        myself.sizeDelta = new Vector2(myself.sizeDelta.x, panelHeight + moreAdd);
        mask.sizeDelta = new Vector2(0f, moreAdd);
    }

    public void SetUnfold()
    {
        // Jumps straight to fully open without animating. MapUI uses this for the starting
        // chapter.
        _open = true;
        foldPercet = 1f;
        SetUIPercent(1f);
    }

    private IEnumerator MovingUpdate()
    {
        isMoving = true;
        // Clamps any overshoot left by a previous run back into 0..1.
        foldPercet = Mathf.Min(1f, Mathf.Max(0f, foldPercet));

        // Seconds for a full fold, longer for taller grids. panelHeight 200 and maxUnfoldHeight
        // 660 give 0.15 × (1 + 3.3 × 0.3), about 0.30.
        float maxDelta = 0.15f * (1 + maxUnfoldHeight / panelHeight * 0.3f);
        while (true)
        {
            float val = Time.deltaTime / maxDelta;
            if (Open && foldPercet < 1f)
            {
                foldPercet += val;
            }
            else if (!Open && foldPercet > 0f)
            {
                foldPercet -= val;
            }
            else
            {
                break;
            }

            // Eases out with sin(π·p/2). Lerp clamps p, so an overshoot past 1 or below 0 still
            // maps to exactly 1 or 0, and the next frame ends the loop.
            float per = Mathf.Sin(Mathf.PI * Mathf.Lerp(0f, 0.5f, foldPercet));
            SetUIPercent(per);
            yield return 1;
        }
        isMoving = false;
    }
}
