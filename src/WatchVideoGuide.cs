/*
 * Shows a one-off tip for the video reward. On start it turns on the shared guide mask and lifts
 * the target above it with an overriding canvas at sorting order 10. GotItClick hides the board
 * and flies the coin to the target. On arrival it plays the TV coin animation, drops the sorting
 * override and destroys this overlay.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 观看视频的新手引导
/// </summary>
public class WatchVideoGuide : MonoBehaviour
{
    public Image coinImgae;
    public GameObject target;
    public GameObject board;

    void Start ()
    {
        LevelMaster.instance.userGuide.maskImage.enabled = true;

        Canvas canvas = target.gameObject.GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = target.gameObject.AddComponent<Canvas>();
        }
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "UI";
        canvas.sortingOrder = 10;
    }
	
	void Update ()
    {
		
    }

    public void GotItClick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        // The coin is reparented first so it stays visible after the board, its previous parent,
        // is deactivated.
        coinImgae.transform.SetParent(board.transform.parent);
        board.SetActive(false);

        List<Vector3> list = new List<Vector3>();
        list.Add(coinImgae.transform.position);
        // A midpoint one unit above the start makes the Catmull-Rom path arc upward before it
        // lands on the target.
        list.Add(new Vector3(coinImgae.transform.position.x, coinImgae.transform.position.y + 1, coinImgae.transform.position.z));
        list.Add(target.transform.position);
        Vector3[] v = list.ToArray();
        coinImgae.transform.DOPath(v, 0.6f, PathType.CatmullRom, PathMode.Full3D, 10, null).Play().SetEase(Ease.InBack).OnComplete(() =>
        {
            GameTV gameTV = target.gameObject.GetComponent<GameTV>();
            gameTV.ani.Play("TVSliderCoinGuideani");
            gameTV.coinEffect.SetActive(true);
            coinImgae.gameObject.SetActive(false);
            Canvas canvas = target.gameObject.GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = target.gameObject.AddComponent<Canvas>();
            }
            // Gives the target its own raycaster so it stays clickable on its separate canvas.
            target.AddComponent<GraphicRaycaster>();
            canvas.overrideSorting = false;
            LevelMaster.instance.userGuide.maskImage.enabled = false;
            Destroy(gameObject);
        });
    }
}
