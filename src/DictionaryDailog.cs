/*
 * Shows dictionary definitions for a list of words in a paged dialog and fetches them from a web
 * service in the background. SetWords builds one page per word, sets up the title and page
 * controls, and starts a DictionaryNetwork request. That request runs on thread-pool callbacks and
 * hands its result back to the main thread, where OnSuccess fills the pages or OnError shows the
 * error text. A coroutine waits until the dialog animation and the request are done, then re-lays
 * out the page view and snaps to the current page. pageIndex is shared by the buttons, swipes and
 * ChangeBtnStatus, which redraws the controls from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DictionaryDialog : Dialog
{
    [Header("Dictionary")]
    public RectTransform loadingTran;

    public Text errorText;

    public Text titleText;

    public Button titleLeftButton;

    public Button titleRightButton;

    public Text pageText;

    public Button pageLeftButton;

    public Button pageRightButton;

    public PageView mainPage;

    public NestedScrollRect wordPage;

    /// <summary>
    /// Seconds each button-driven page turn takes to animate.
    /// </summary>
    const float pageAnimationDuration = 0.3f;

    private DictionaryNetwork network;

    /// <summary>
    /// 0 shows the current word as a plain title; 1 is set only when type 1 is asked for with one
    /// or two words, and with two words it turns the title into a pair of word buttons.
    /// </summary>
    private int type;

    private int pageIndex;

    private int pageCount;

    private string[] words;

    private Image titleLeftImage;

    private Image titleRightImage;

    /// <summary>
    /// Both sprites are captured in Awake from the buttons' starting images: the left button's
    /// sprite marks the selected word and the right button's marks the other one.
    /// </summary>
    private Sprite titleOnSprite;

    private Sprite titleOffSprite;

    /// <summary>
    /// Must run before SetWords, because ChangeBtnStatus uses the cached images and sprites.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        errorText.gameObject.SetActive(false);
        titleLeftImage = titleLeftButton.GetComponent<Image>();
        titleRightImage = titleRightButton.GetComponent<Image>();
        titleOnSprite = titleLeftImage.sprite;
        titleOffSprite = titleRightImage.sprite;
    }

    /// <summary>
    /// An empty array closes the dialog at once and nothing else is set up. The array order fixes
    /// the page order, and words are matched to the reply in lower case.
    /// </summary>
    public void SetWords(string[] words, int type = 0)
    {
        this.words = words;
        this.pageCount = words.Length;
        if (this.pageCount == 0)
        {
            Close();
            return;
        }

        // With two words and type 1, the plain title is hidden and the buttons show the words in
        // upper case, so {"cat","dog"} gives CAT and DOG; every other count or type keeps the
        // plain title.
        if (this.pageCount <= 2 && type == 1)
        {
            this.type = 1;
            if (this.pageCount == 1)
            {
                titleText.text = words[0];
                titleLeftButton.gameObject.SetActive(false);
                titleRightButton.gameObject.SetActive(false);
            }
            else if (this.pageCount == 2)
            {
                titleText.gameObject.SetActive(false);
                titleLeftButton.GetComponentInChildren<Text>().text = words[0].ToUpper();
                titleRightButton.GetComponentInChildren<Text>().text = words[1].ToUpper();
            }
        }
        else
        {
            this.type = 0;
            titleText.text = words[0];
            titleLeftButton.gameObject.SetActive(false);
            titleRightButton.gameObject.SetActive(false);
        }

        // A single page has nothing to turn to, so the counter and arrows are hidden, and
        // ChangeBtnStatus then skips them because it checks activeSelf.
        if (this.pageCount == 1)
        {
            pageText.gameObject.SetActive(false);
            pageLeftButton.gameObject.SetActive(false);
            pageRightButton.gameObject.SetActive(false);
        }

        // Adds pageCount − 1 copies of the word page, so 3 words add two copies; the content is
        // expected to hold the first page already, since HandleFinishedRequestAnswer reads child i
        // for every word.
        for (int i = 1; i < this.pageCount; i++)
        {
            NestedScrollRect page = Instantiate(wordPage, mainPage.content);
            // Each copy is set to unit scale and a local z of 0 inside the content.
            page.transform.localScale = Vector3.one;
            page.transform.SetLocalZ(0);
        }

        pageIndex = 0;
        ChangeBtnStatus();
        // A swipe turns the page too; the title and the buttons follow it.
        mainPage.OnPageChanged = i => { pageIndex = i; ChangeBtnStatus(); };

        // DictionaryNetwork calls these back on the main thread, and the loading indicator stays
        // visible until one of them runs.
        network = new DictionaryNetwork(OnSuccess, OnError);
        network.Send(words);

        StartCoroutine(WaitToSetScroll());
    }

    /// <summary>
    /// Polls once per frame while IsPlaying() is true or a request is pending. It then lets the
    /// page view recount its children and jumps without animation to pageIndex, which may have
    /// changed while it waited.
    /// </summary>
    IEnumerator WaitToSetScroll()
    {
        while (IsPlaying() || network.IsSending)
        {
            yield return 1;
        }

        mainPage.ContentChildCountChanged();
        mainPage.pageTo(pageIndex);
    }

    /// <summary>
    /// Fills page i with the definitions of words[i], using the first reply entry whose Word
    /// exactly equals the lower-cased word. Definitions are numbered from 1: a first definition
    /// with name noun and text "a small bird" becomes "1.(noun)a small bird" followed by a blank
    /// line. A word with no entry gets the apology line instead, and each page ends with the
    /// colored credit line.
    /// </summary>
    private void HandleFinishedRequestAnswer(List<CrossyServerDicWord> objs)
    {
        for (int i = 0; i < pageCount; i++)
        {
            string word = words[i].ToLower();
            CrossyServerDicWord dicWord = null;
            foreach (CrossyServerDicWord obj in objs)
            {
                if (obj.Word.Equals(word))
                {
                    dicWord = obj;
                    break;
                }
            }

            StringBuilder e = new StringBuilder("\n");
            if (dicWord != null)
            {
                for (int j = 0; j < dicWord.Def.Count; j++)
                {
                    CrossyServerDicWordDef def = dicWord.Def[j];
                    e.AppendFormat("{0}.({1}){2}\n\n", j + 1, def.Pos["name"], def.Txt);
                }
            }
            else
            {
                e.AppendFormat("{0}\n\n", "Sorry, the explanation of this word hasn't been included in the dictionary.");
            }

            e.AppendFormat("<color=#FFDD51>{0}</color>\n", "powered by Wordnik");
            Transform content = mainPage.content.GetChild(i);
            Text text = content.GetComponentInChildren<Text>();
            text.text = e.ToString();
        }
    }

    /// <summary>
    /// Does nothing on the first page; otherwise plays the click sound, steps back one page and
    /// animates there.
    /// </summary>
    public void PrePage()
    {
        if (pageIndex > 0)
        {
            GDAudio.PlaySound();
            pageIndex--;
            ChangeBtnStatus();
            mainPage.PageToAnimation(pageIndex, pageAnimationDuration);
        }
    }

    /// <summary>
    /// Does nothing on the last page, for example when pageIndex is 2 with 3 words.
    /// </summary>
    public void NextPage()
    {
        if (pageIndex + 1 < pageCount)
        {
            GDAudio.PlaySound();
            pageIndex++;
            ChangeBtnStatus();
            mainPage.PageToAnimation(pageIndex, pageAnimationDuration);
        }
    }

    /// <summary>
    /// Redraws each visible control from pageIndex; hidden controls are left alone because each
    /// block checks activeSelf.
    /// </summary>
    private void ChangeBtnStatus()
    {
        if (titleText.gameObject.activeSelf)
        {
            titleText.text = words[pageIndex];
        }

        // In the two-button title, the button for the current word is disabled and shows
        // titleOnSprite, while the other is enabled and shows titleOffSprite. On page 0 the left
        // button is disabled and the right one is enabled.
        if (titleLeftButton.gameObject.activeSelf)
        {
            titleLeftButton.interactable = pageIndex == 1;
            titleLeftImage.sprite = titleLeftButton.interactable ? titleOffSprite : titleOnSprite;
            titleRightButton.interactable = pageIndex == 0;
            titleRightImage.sprite = titleRightButton.interactable ? titleOffSprite : titleOnSprite;
        }

        if (pageText.gameObject.activeSelf)
        {
            // Shown 1-based, so pageIndex 0 of 3 reads 1/3.
            pageText.text = string.Format("{0}/{1}", pageIndex + 1, pageCount);
        }

        if (pageLeftButton.gameObject.activeSelf)
        {
            pageLeftButton.interactable = pageIndex > 0;
            pageRightButton.interactable = pageIndex + 1 < pageCount;
        }
    }

    /// <summary>
    /// Runs on the main thread with the raw response body.
    /// </summary>
    private void OnSuccess(string str)
    {
        loadingTran.gameObject.SetActive(false);

        // A body that cannot be parsed, or that holds no data, falls back to an empty list, so
        // every page shows the apology text rather than staying blank.
        List<CrossyServerDicWord> crossyObjs = null;
        try
        {
            CrossyServerDicData data = JsonConvert.DeserializeObject<CrossyServerDicData>(str);
            crossyObjs = data.Data ?? new List<CrossyServerDicWord>();
        }
        catch (Exception)
        {
            crossyObjs = new List<CrossyServerDicWord>();
        }

        HandleFinishedRequestAnswer(crossyObjs);
    }

    /// <summary>
    /// The error text is shown instead of definitions, and the pages keep whatever text they
    /// already had.
    /// </summary>
    private void OnError(string error)
    {
        loadingTran.gameObject.SetActive(false);
        errorText.gameObject.SetActive(true);
    }
}

/// <summary>
/// Sends one form POST with the words and reports either the body or an error message through the
/// two callbacks. Only one request runs at a time: selfRequest is non-null from just before the
/// request starts until it ends, times out or fails.
/// </summary>
class DictionaryNetwork
{
    private UnityAction<string> successCallback;

    private UnityAction<string> errorCallback;

    private HttpWebRequest selfRequest;

    /// <summary>
    /// Seconds to wait for the response after the body is written; it is multiplied by 1000 for the
    /// thread-pool wait.
    /// </summary>
    private readonly int timeout = 10;

    public DictionaryNetwork(UnityAction<string> successCallback, UnityAction<string> errorCallback)
    {
        this.successCallback = successCallback;
        this.errorCallback = errorCallback;
    }

    public bool IsSending
    {
        get { return selfRequest != null; }
    }

    /// <summary>
    /// A call made while a request is pending is dropped, not queued.
    /// </summary>
    public void Send(string[] words)
    {
        if (!IsSending)
        {
            PostRequest(words);
        }
    }

    /// <summary>
    /// Aborts the pending request, if there is one, and marks the network as idle.
    /// </summary>
    public void Stop()
    {
        if (selfRequest != null)
        {
            selfRequest.Abort();
            selfRequest = null;
        }
    }

    private void PostRequest(string[] words)
    {
        string url = string.Format("{0}{1}", "http://dictionary.example", "/api/dictionary/searchvs");

        // The body starts with "&" and joins all words with commas, so {"cat","dog"} gives
        // "&word=cat,dog".
        StringBuilder sb = new StringBuilder("&");
        sb.AppendFormat("word={0}", string.Join(",", words));

        try
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded;charset=utf8";
            req.KeepAlive = false;

            var state = new Dictionary<string, object>();
            state["request"] = req;
            state["postData"] = sb.ToString();
            // selfRequest is set before the callbacks can clear it; if BeginGetRequestStream throws,
            // OnError clears it and IsSending stays false.
            selfRequest = req;
            req.BeginGetRequestStream(RequestCallback, state);
        }
        catch (Exception ex)
        {
            OnError(ex.Message);
        }
    }

    /// <summary>
    /// Runs on a thread-pool thread once the request stream is ready. It writes the UTF-8 body,
    /// starts the response read, and registers a single-shot wait on its handle, so TimeOutCallback
    /// runs once, with timedOut true if no response arrived within 10 seconds.
    /// </summary>
    private void RequestCallback(IAsyncResult asyncResult)
    {
        try
        {
            Dictionary<string, object> state = asyncResult.AsyncState as Dictionary<string, object>;
            HttpWebRequest request = state["request"] as HttpWebRequest;
            string postData = state["postData"] as string;

            Stream postStream = request.EndGetRequestStream(asyncResult);
            byte[] bytes = Encoding.UTF8.GetBytes(postData);
            postStream.Write(bytes, 0, bytes.Length);
            postStream.Close();

            var result = request.BeginGetResponse(ResponseCallback, request);
            ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, TimeOutCallback, request, timeout * 1000, true);
        }
        catch (Exception ex)
        {
            OnError(ex.Message);
        }
    }

    /// <summary>
    /// Only a 200 status is read and passed on. Any other status is reported by its enum name, and
    /// any exception by its message.
    /// </summary>
    private void ResponseCallback(IAsyncResult asyncResult)
    {
        try
        {
            HttpWebRequest request = asyncResult.AsyncState as HttpWebRequest;
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("UTF-8"));
                string result = streamReader.ReadToEnd();
                streamReader.Close();
                OnSuccess(result);
            }
            else
            {
                OnError(response.StatusCode.ToString());
            }

            response.Close();
        }
        catch (Exception ex)
        {
            OnError(ex.Message);
        }
    }

    /// <summary>
    /// The registered wait calls this once. When the response arrives in time, timedOut is false
    /// and nothing happens here. On timeout the request is aborted first and the error is reported
    /// after.
    /// </summary>
    private void TimeOutCallback(object state, bool timedOut)
    {
        if (timedOut)
        {
            Stop();

            OnError("Time Out");
        }
    }

    /// <summary>
    /// Clears the pending state on the calling thread and queues the dialog callback for the main
    /// thread, where the UI it changes is handled.
    /// </summary>
    private void OnSuccess(string result)
    {
        selfRequest = null;
        Loom.QueueOnMainThread(() => { successCallback(result); });
    }

    private void OnError(string error)
    {
        selfRequest = null;
        Loom.QueueOnMainThread(() => { errorCallback(error); });
    }
}

/// <summary>
/// wordnik Content
/// </summary>
class CrossyServerDicData
{
    public int Code;

    /// <summary>
    /// Null when the reply carries no data, in which case the dialog substitutes an empty list.
    /// </summary>
    public List<CrossyServerDicWord> Data;
}

class CrossyServerDicWord
{
    /// <summary>
    /// Compared with the lower-cased request word by exact string equality.
    /// </summary>
    public string Word;

    public List<CrossyServerDicWordDef> Def;
}

class CrossyServerDicWordDef
{
    public string Src;

    public string Txt;

    /// <summary>
    /// The dialog reads only the "name" entry and shows it in parentheses before Txt.
    /// </summary>
    public Dictionary<string, string> Pos;
}
