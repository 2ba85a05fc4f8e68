/*
 * Base class for map level markers. It tags the object MapLevel on Start and routes UI pointer
 * clicks to the overridable OnClick, leaving Initialize and click behavior to subclasses.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class MapBaseLevel : MonoBehaviour,IPointerClickHandler
{
    public Sprite solvedSprite;
    public Sprite currentSprite;
    public Sprite lockedSprite;


    public virtual void Start()
    {

        this.gameObject.tag = "MapLevel";
    }

    public virtual void OnDestroy()
    {


    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick();
    }

    public virtual void OnClick()
    {
    }

    public virtual void Initialize()
    {
    }
}
