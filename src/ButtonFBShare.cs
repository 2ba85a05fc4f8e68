/*
 * Captures part or all of the screen as a PNG, saves it under persistent storage, uploads it to
 * Firebase Storage and shares the returned link on Facebook. The capture coroutines write the file
 * and start the upload. The upload callback only stores the result in urlcallback and sets
 * Clicklocked. Update then picks the result up, hides the loading indicator, and either shows a
 * failure toast or posts the link. isLoading gates both the callback and Update, so a result is
 * acted on only while loading is shown. ShareResult turns the Facebook outcome into a toast.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ButtonFBShare : MonoBehaviour
{
    private string shareTitle = "WordCrossy";
    private string shareDescription = "Description";
    public RectTransform share;
    public GameObject loading;
    private int width = 0;
    private int height = 0;
    private int level = 0;

    private string shareUrl;
    public Vector2 delta = Vector2.zero;

    // Use this for initialization
    void Start()
    {
        Clicklocked = false;
        level = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
    }

    private string urlcallback = string.Empty;
    /// <summary>
    /// Set once an upload result has arrived and is waiting for Update; while it is set, the
    /// guarded share entry points ignore clicks.
    /// </summary>
    bool Clicklocked = false;
    bool isLoading = false;
    // Update is called once per frame
    void Update()
    {
        // Both flags must be set, meaning a result arrived while loading was shown; clearing
        // Clicklocked first makes each result handled only once.
        if (Clicklocked && isLoading)
        {
            Clicklocked = false;
            HideLoading();
            // A result equal to "error" shows a failure toast and skips sharing.
            if (urlcallback.Equals("error"))
            {
                Toast.instance.ShowMessage("Share Faill", 1.5f, ToastPositionEnum.low, 35);
                return;
            }
            // Any other result of 20 characters or fewer is dropped without a message once the
            // loading indicator is hidden.
            if (urlcallback.Length > 20)
            {
                // The upload result is formatted into FireBaseConfig.ShareURL to build the link
                // that Facebook posts.
                System.Uri url = new System.Uri(string.Format(FireBaseConfig.ShareURL, urlcallback));
                BetaLog.Log.Info(" alexr " + url.ToString());
                FB.ShareLink(url, shareTitle, shareDescription, null, ShareResult);
            }
        }
    }

    void ShowLoading()
    {
        if (loading)
        {
            loading.SetActive(true);
        }
        isLoading = true;
    }

    public void HideLoading()
    {
        if (loading)
        {
            loading.SetActive(false);
        }
        isLoading = false;
    }

    public void ShareWindow()
    {
        StartCoroutine(ScreenShot_window());
    }

    public void ShareMain()
    {
        // Ignored while an arrived result is still pending in Update; ShareWindow and
        // ShareFullScream have no such check.
        if (Clicklocked)
        {
            return;
        }
        StartCoroutine(ScreenShot_window());
    }

    public void ShareLevelWin()
    {
        if (Clicklocked)
        {
            return;
        }
        StartCoroutine(ScreenShot_window());
    }

    public void ShareRank()
    {
        if (Clicklocked)
        {
            return;
        }
        StartCoroutine(ScreenShot_window());
    }

    public void ShareWinFriend()
    {
        if (Clicklocked)
        {
            return;
        }
        StartCoroutine(ScreenShot_window());
    }

    public void ShareFullScream()
    {
        StartCoroutine(ScreenShot_fullSceem());
    }

    IEnumerator ScreenShot_fullSceem()
    {

        int width = Screen.width;
        int height = Screen.height;

        // ReadPixels must run after rendering finishes, so the capture waits for the end of the
        // frame.
        yield return new WaitForEndOfFrame();

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
        // Shrinks the full-screen grab in place to 130 by 240 pixels.
        TextureScale.Bilinear(tex, 130, 240);

        Texture2D bg = new Texture2D(580, 240, TextureFormat.RGB24, false);
        // Loads gr_w1.png from persistent data; LoadImage resizes the texture to the image's own
        // size, replacing the 580 by 240 it was created with.
        bg.LoadImage(File.ReadAllBytes(Application.persistentDataPath + "/gr_w1.png"));

        // Copies the scaled capture pixel by pixel into the background's bottom-left 130 by 240
        // area, because texture coordinates start at the bottom left.
        for (int i = 0; i < tex.width; i++)
        {
            for (int j = 0; j < tex.height; j++)
            {
                bg.SetPixel(i, j, tex.GetPixel(i, j));
            }
        }

        byte[] bytes = bg.EncodeToPNG();
        Destroy(tex);
        Destroy(bg);

        try
        {
            string path = Application.persistentDataPath + "/" + XUtils.GetTimeStamp() + ".png";
            // CreateNew throws if the timestamped file already exists; the catch below logs the
            // error and no upload starts.
            using (Stream stream = new FileStream(path, FileMode.CreateNew))
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode))
            {
                writer.Write(bytes);
                writer.Close();
                stream.Close();
            }
            BetaLog.Log.Info(path);
            ShowLoading();
            AppFacade.Instance.GetFireBaseManager().UploadFileFirebaseStorage(path, XUtils.GetTimeStamp() + ".png", delegate (string _url)
            {
                CallbackURL(_url);
            });
        }
        catch (System.Exception ex)
        {
            BetaLog.Log.Error("ScreenShot" + ex);
        }
    }

    private void CallbackURL(string _url)
    {
        // Results that arrive while loading isn't shown are discarded, so Update never sees them.
        if (isLoading)
        {
            urlcallback = _url;
            BetaLog.Log.Info(urlcallback);
            Clicklocked = true;
        }
    }
    IEnumerator ScreenShot_window()
    {
        //need to get rect object's position
        Vector3[] fourCornersArray = new Vector3[4];
        // GetWorldCorners fills the array in the order bottom-left, top-left, top-right,
        // bottom-right.
        share.GetWorldCorners(fourCornersArray);

        Vector3 dl = fourCornersArray[0];
        Vector3 ul = fourCornersArray[1];
        Vector3 ur = fourCornersArray[2];
        Vector3 dr = fourCornersArray[3];
        float x = dl.x;
        float y = dl.y;

        // Spans are truncated to whole pixels; for example, corners at (100,200) and (740,515)
        // give a 640 by 315 read.
        width = (int)Mathf.Abs(ur.x - ul.x);
        height = (int)Mathf.Abs(dr.y - ul.y);

        yield return new WaitForEndOfFrame();

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // The bottom-left world corner is used directly as the screen-pixel origin of the read.
        tex.ReadPixels(new Rect(x, y, width, height), 0, 0);
        // Whatever size was captured, the image is rescaled to 640 by 315 before it is encoded.
        TextureScale.Bilinear(tex, 640, 315);

        byte[] bytes = tex.EncodeToPNG();
        Destroy(tex);

        try
        {
            string path = Application.persistentDataPath + "/" + XUtils.GetTimeStamp() + ".png";
            using (Stream stream = new FileStream(path, FileMode.CreateNew))
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode))
            {
                writer.Write(bytes);
                writer.Close();
                stream.Close();
            }
            BetaLog.Log.Info(path);
            // Loading is shown only after the file is written, so a write failure leaves the
            // indicator hidden and the callback gate closed.
            ShowLoading();
            AppFacade.Instance.GetFireBaseManager().UploadFileFirebaseStorage(path, XUtils.GetTimeStamp() + ".png", delegate (string _url)
            {
                CallbackURL(_url);
            });
        }
        catch (System.Exception ex)
        {
            BetaLog.Log.Error("ScreenShot" + ex);
        }
    }

    void ShareResult(IShareResult result)
    {
        // Checks run in order: an error takes precedence over cancellation, and success needs a
        // non-empty raw result; any other outcome is only logged.
        if (!string.IsNullOrEmpty(result.Error))
        {
            Toast.instance.ShowMessage("Share Failed", 1.5f, ToastPositionEnum.low, 35);
            BetaLog.Log.Info("Error Response:\n" + result.Error);
        }
        else if (result.Cancelled)
        {
            Toast.instance.ShowMessage("Share Cancelled", 1.5f, ToastPositionEnum.low, 35);
            BetaLog.Log.Info("Cancelled Response:\n" + result.RawResult);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Toast.instance.ShowMessage("Share Success", 1.5f, ToastPositionEnum.low, 35);
            BetaLog.Log.Info("Success Response:\n" + result.RawResult);
        }
        else
        {
            BetaLog.Log.Info("Empty Response\n");
        }
    }
}
