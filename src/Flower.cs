/*
 * Drives the butterfly object: it reparents it onto a cell, sizes a copy like that cell, sets
 * animator parameters, and flies a caught copy to the progress bar before destroying it.
 */
using UnityEngine;
using DG.Tweening;

public class Flower : MonoBehaviour
{
    public RectTransform recttransform;
    public Animator Animatorself;


    void Start()
    {
    }

    public void SetparentTrans(Transform parenTransform)
    {
        // Passing false keeps the local position, rotation and scale, so the butterfly takes the
        // same spot relative to each new cell.
        transform.SetParent(parenTransform, false);
    }

    public void setRect(RectTransform parenTransform)
    {
        // Centres both anchors, then copies the cell's sizeDelta so the copy matches the cell's
        // size.
        recttransform.anchorMax = Vector2.one * 0.5f;
        recttransform.anchorMin = Vector2.one * 0.5f;
        recttransform.anchorMax = Vector2.one * 0.5f;
        recttransform.anchorMin = Vector2.one * 0.5f;
        recttransform.sizeDelta = parenTransform.sizeDelta;
    }

    public void AnimatorFly(string name)
    {
        Animatorself.SetTrigger(name);
    }

    public void AnimBol(string name)
    {
        Animatorself.SetBool(name, true);
    }

    public void MoveBeCatched(DailyProgressBar progressBar)
    {
        // After 0.4 s it sets "move" and flies for 1 s to the bar's CenterPoint child. On arrival
        // it triggers the bar's effect, shrinks to nothing over 1 s and destroys itself.
        transform.DOMove(progressBar.DailyGameObject.transform.Find("CenterPoint").transform.position, 1).SetDelay(0.4f)
            .OnStart(() => { AnimBol("move"); }).OnComplete(() =>
            {
                progressBar.GetFlowerEffect();
                transform.DOScale(Vector3.zero, 1).OnComplete(() =>
                {
                    Destroy(this.gameObject);
                });
            });
    }
}
