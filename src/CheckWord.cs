/*
 * Walks the answer lists of two word libraries once the asset bundle manager is ready, decrypting
 * each level's answers and sending every word, a word-check result and the level's decrypted word
 * to a server. The first library's pass starts the second when it ends, and the shared counter num
 * shows the running total of words sent.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using zcode.AssetBundlePacker;
public class CheckWord : MonoBehaviour {

    ClassicWordLib wordLib_0, wordLib_1, Dailywordlib;

    public Text text;

    int num = 0;

	// Use this for initialization
    void Start () {
        StartCoroutine(WaitForWord());
	}

    IEnumerator WaitForWord()
    {
        yield return null;

        // Polls every 0.1 seconds until the bundle manager reports ready, since the libraries are
        // loaded through it; loading then happens once and the loop ends.
        bool loop = true;
        while (loop)
        {
            yield return new WaitForSeconds(0.1f);
            if (MonoSingleton<zcode.AssetBundlePacker.AssetBundleManager>.Instance.IsReady)
            {
                wordLib_0 = zcode.AssetBundlePacker.ResourcesManager.Load<ClassicWordLib>("Assets/Resources/data/wordlib0.asset");
                wordLib_1 = zcode.AssetBundlePacker.ResourcesManager.Load<ClassicWordLib>("Assets/Resources/data/wordlib1.asset");
                Dailywordlib = zcode.AssetBundlePacker.ResourcesManager.Load<ClassicWordLib>("Assets/Resources/data/Daily.asset");
                loop = false;
				 StartCoroutine(DoCheck(wordLib_0));
            }

        }

    }

    IEnumerator DoCheck(ClassicWordLib wordlib)
    {
        yield return null;
        // Indices run to fixed bounds of 9, 5 and 18 and are checked against the list counts, so
        // missing entries are skipped and anything past those bounds is never visited.
        for (int i = 0; i < 9; i++)
        {
            yield return new WaitForSeconds(0.2f);
            for (int j = 0; j < Const.NUM_SUBWORLD; j++)
            {
                yield return new WaitForSeconds(0.2f);
                for (int k = 0; k < Const.NUM_LEVEL; k++)
                {
                    // This wait runs for every index even where no level exists, so a pass takes
                    // at least 810 × 0.2 = 162 seconds, plus 54 × 0.2 = 10.8 for the outer waits.
                    yield return new WaitForSeconds(0.2f);
                    if (wordlib.worldlist.Count > i)
                    {
                        if (wordlib.worldlist[i].subworldlist.Count > j)
                        {
                            if (wordlib.worldlist[i].subworldlist[j].gamelevellist.Count > k)
                            {
                                yield return new WaitForSeconds(0.02f);
                                GameLevel wordinfo = wordlib.worldlist[i].subworldlist[j].gamelevellist[k];
                                string[] words = DESEncrypt.DesDecrypt(wordinfo.answers).Split('|');
                                for (int num2 = 0; num2 < words.Length; num2++)
                                {
                                    // Split leaves empty pieces for a trailing or doubled
                                    // separator, such as "A|B|" giving A, B and an empty string;
                                    // those are skipped and not counted.
                                    if (words[num2] != null && words[num2] != string.Empty)
                                    {
                                        num++;
                                        text.text = num.ToString();
                                        PostWord(words[num2], IronSourceAgent.WordCheck(words[num2]), DESEncrypt.DesDecrypt(wordinfo.word));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // The second library starts only after this pass ends, so the two passes never post at the
        // same time.
        StartCoroutine(DoCheck2(wordLib_1));
    }

    IEnumerator DoCheck2(ClassicWordLib wordlib)
    {
        yield return null;
        for (int i = 0; i < 9; i++)
        {
            yield return new WaitForSeconds(0.2f);
            for (int j = 0; j < Const.NUM_SUBWORLD; j++)
            {
                yield return new WaitForSeconds(0.2f);
                for (int k = 0; k < Const.NUM_LEVEL; k++)
                {
                    yield return new WaitForSeconds(0.2f);
                    if (wordlib.worldlist.Count > i)
                    {
                        if (wordlib.worldlist[i].subworldlist.Count > j)
                        {
                            if (wordlib.worldlist[i].subworldlist[j].gamelevellist.Count > k)
                            {
                                yield return new WaitForSeconds(0.02f);
                                GameLevel wordinfo = wordlib.worldlist[i].subworldlist[j].gamelevellist[k];
                                string[] words = DESEncrypt.DesDecrypt(wordinfo.answers).Split('|');
                                for (int num2 = 0; num2 < words.Length; num2++)
                                {
                                    if (words[num2] != null && words[num2] != string.Empty)
                                    {
                                        num++;
                                        text.text = num.ToString();
                                        PostWord(words[num2], IronSourceAgent.WordCheck(words[num2]), DESEncrypt.DesDecrypt(wordinfo.word));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Replaces the count with a final marker once both passes are done.
        text.text = "结束";
    }

    void PostWord(string word, bool error, string belongs)
    {
        
        WWWForm form = new WWWForm ();
        form.AddField ("word", word);
        // bool.ToString sends the error field as True or False.
        form.AddField("error", error.ToString());
        form.AddField("belongs", belongs);
        // The request starts when constructed; its response is never read, and it is released once
        // it completes.
        WWW www = new WWW("http://203.0.113.10/word/thinkphp_5.0.11/public/index.php/test/Wordchecks/wordcheck", form);
        StartCoroutine(DisposeWhenDone(www));
    }

    private IEnumerator DisposeWhenDone(WWW www)
    {
        yield return www;
        www.Dispose();
    }
}
