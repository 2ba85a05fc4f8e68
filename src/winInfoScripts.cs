/*
 * Shows one leaderboard entry. SetInfo sets the score, photo URL and rank and starts the photo
 * load; SetNo changes only the rank text.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class winInfoScripts : MonoBehaviour
{

    public Text _score;
    public Photo _photo;
    public Text _No;

    public void SetInfo(string score, string url, int no)
    {
        _score.text = score;
        _photo.url = url;
        _No.text = no.ToString();
        _photo.Load();
    }

    public void SetNo(int no)
    {
        _No.text = no.ToString();
    }
    int num;

    /// <summary>
    /// num counts calls, so the 0.8 pulse plays on every second call, starting with the second.
    /// </summary>
    public void ScaleAni()
    {
        if (num % 2 == 1)
        {
            transform.DOScale(0.8f,0.05f).SetEase(Ease.InOutQuart).OnComplete(
                () => { transform.DOScale(1f,0.05f); }
                );
        }
        num++;
    }
}
