/*
 * Animates one flower image of the loading screen in and out. Init must run first: it caches the
 * image and its starting local position and rotation, which HideAnimate returns to.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingFlowerObject : MonoBehaviour
{
    public Image image;
    private Vector3 pos;
    private Quaternion angle;
    public void Init()
    {
        image = GetComponentInChildren<Image>();
        pos = image.transform.localPosition;
        angle = image.transform.localRotation;
    }

    /// <summary>
    /// Scale, rotation and position reach their rest values over fadeRan + lightRan, while the
    /// material fades in over fadeRan and then raises _Light to 1 over lightRan.
    /// </summary>
    public void ShowAnimate(float fadeRan, float lightRan)
    {
        image.transform.DOScale(Vector3.one, fadeRan + lightRan);
        image.transform.DOLocalRotate(Vector3.zero, fadeRan + lightRan);
        image.transform.DOLocalMove(Vector3.zero, fadeRan + lightRan);
        image.material.DOFade(1, fadeRan).OnComplete(() =>
        {
            image.material.DOFloat(1, "_Light", lightRan);
        });
    }

    public void HideAnimate(float fadeRan, float lightRan)
    {
        if (image != null)
        {
            image.transform.DOScale(Vector3.one*0.5f, fadeRan + lightRan);
            image.transform.DOLocalRotate(angle.eulerAngles, fadeRan + lightRan);
            // Moves to half the starting offset, mirrored through the origin; for example, a start
            // of (40, -20) heads for (-20, 10), and ResetPos snaps it back once it has fully
            // faded.
            image.transform.DOLocalMove(new Vector3(-pos.x / 2, -pos.y / 2, 0), fadeRan + lightRan);
            image.material.DOFloat(0, "_Light", lightRan).OnComplete(() =>
            {
                image.material.DOFade(0, fadeRan).OnComplete(() =>
                {
                   ResetPos();
                });
            });
        }
    }

    private void ResetPos()
    {
        image.transform.localPosition = pos;
    }
}

[System.Serializable]
public class LoadingFlowerObjectList
{
    public List<LoadingFlowerObject> flowers;
}
