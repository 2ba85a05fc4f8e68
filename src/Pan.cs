/*
 * The round letter pan. Load lays the level's letters out evenly on a circle around the desk
 * image, inside the ring where LineDrawer picks letters, and hands them to the LineDrawer. A word
 * that LineDrawer connects comes back through CheckWord and goes to the game's AnswerCheckQueue;
 * the words tried are collected for the word-list report. A fixed answer limits the letters the
 * guide accepts, Shuffle swaps the letters' places, and PlayLetterAppearAni shows the letters one
 * by one and then raises "PanLetterShowAnimationFinish".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Pan : MonoBehaviour
{
    /// <summary>
    /// Letters sit at this share of the desk's half height from its centre: outside LineDrawer's
    /// inner radius (at most 0.85 / 1.75 of it) and inside its outer radius (all of it).
    /// </summary>
    private const float LETTER_RADIUS_RATIO = 0.7f;
    private const float LETTER_APPEAR_INTERVAL = 0.05f;

    public Image deskImage;
    public LineDrawer lineDrawer;
    /// <summary>
    /// Template of one letter tile; it stays hidden and is cloned for every letter.
    /// </summary>
    public PanLetter panLetterPrefab;
    public List<PanLetter> panLettersList = new List<PanLetter>();

    private BaseGame game;
    private string fixedAnswer = string.Empty;
    private WordCollector wordCollector;

    void Awake()
    {
        panLetterPrefab.gameObject.SetActive(false);
    }

    void Update()
    {
        if (wordCollector != null)
        {
            wordCollector.Update();
        }
    }

    /// <summary>
    /// Builds one tile per character of word, upper-cased, in the word's order, starting at the
    /// top of the pan and going clockwise. The tiles start at zero scale until
    /// PlayLetterAppearAni. The word is DES as the level libraries keep it (the word-list report
    /// and CheckWord decrypt it too), but plain in the butterfly levels (ButterflyLevel data, whose
    /// letters ChapterPanel shows as they are).
    /// </summary>
    public void Load(BaseGame game, string word)
    {
        this.game = game;
        ClearLetters();
        if (AppFacade.Instance.GetDataManager().LevelData.gameMode != LevelData.GameMode.ButterFly)
        {
            word = DESEncrypt.DesDecrypt(word);
        }
        for (int i = 0; i < word.Length; i++)
        {
            PanLetter panLetter = Instantiate(panLetterPrefab, deskImage.transform);
            panLetter.gameObject.SetActive(true);
            panLetter.SetLetter(word[i].ToString().ToUpper());
            panLetter.transform.localScale = Vector3.zero;
            panLettersList.Add(panLetter);
        }
        PlaceLetters();

        lineDrawer._pan = this;
        lineDrawer.panLettersList = panLettersList;
        lineDrawer.ReSetInnerRedis(panLettersList.Count);

        if (wordCollector == null)
        {
            wordCollector = new WordCollector();
        }
        wordCollector.OnInit();
    }

    /// <summary>
    /// Spreads the tiles evenly on the circle, in list order, and tells the LineDrawer where they
    /// are.
    /// </summary>
    private void PlaceLetters()
    {
        float radius = deskImage.rectTransform.rect.height / 2 * LETTER_RADIUS_RATIO;
        lineDrawer.letterPositions.Clear();
        for (int i = 0; i < panLettersList.Count; i++)
        {
            float angle = Mathf.PI / 2 - 2 * Mathf.PI * i / panLettersList.Count;
            panLettersList[i].transform.localPosition = new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0);
            lineDrawer.letterPositions.Add(panLettersList[i].transform.position);
        }
    }

    /// <summary>
    /// A connected word of two or more letters: it is collected for the report and checked by the
    /// game.
    /// </summary>
    public void CheckWord(string word)
    {
        wordCollector.CollectReportWord(word);
        game.AnswerCheckQueue(word);
    }

    /// <summary>
    /// Puts the tiles in a new random order on the same places.
    /// </summary>
    public void Shuffle()
    {
        for (int i = panLettersList.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            PanLetter temp = panLettersList[i];
            panLettersList[i] = panLettersList[j];
            panLettersList[j] = temp;
        }
        PlaceLetters();
    }

    public void SetFixedAnswer(string answer)
    {
        fixedAnswer = answer;
    }

    public string GetFixedAnswer()
    {
        return fixedAnswer;
    }

    public void SetLineDrawer(bool enable)
    {
        lineDrawer.gameObject.SetActive(enable);
    }

    public void ReportWordList(string word)
    {
        wordCollector.ReportWordList(word);
    }

    /// <summary>
    /// Forgets the level's tiles and the fixed answer when the board is cleared.
    /// </summary>
    public void ClearCatchData()
    {
        ClearLetters();
        fixedAnswer = string.Empty;
    }

    private void ClearLetters()
    {
        foreach (PanLetter panLetter in panLettersList)
        {
            Destroy(panLetter.gameObject);
        }
        panLettersList.Clear();
        lineDrawer.Clear();
        lineDrawer.letterPositions.Clear();
    }

    public void PlayLetterAppearAni()
    {
        StartCoroutine(LetterAppearCor());
    }

    private IEnumerator LetterAppearCor()
    {
        foreach (PanLetter panLetter in panLettersList.ToArray())
        {
            panLetter.transform.localScale = Vector3.one;
            yield return new WaitForSeconds(LETTER_APPEAR_INTERVAL);
        }
        EventUtil.EventDispatcher.TriggerEvent("PanLetterShowAnimationFinish");
    }
}
