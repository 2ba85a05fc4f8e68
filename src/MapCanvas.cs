/*
 * Map screen canvas that reacts to two global events. A sub-world change cross-fades the world
 * title to the new name, and a map alpha change fades the daily group and the title together.
 * Listeners are added in Start and removed in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MapCanvas : MyCanvas
{
    public GameObject mapResetObj;

    public CanvasGroup dailyGroup;

    public Text worldName;
    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }

    protected override void ReActive()
    {
        base.ReActive();
    }

    protected override void Start()
    {
        base.Start();

        EventUtil.EventDispatcher.AddEventListener<float>(GlobalEvents.MapAlphaChange, OnMapAlphaChange);
        EventUtil.EventDispatcher.AddEventListener<SubWorld>(GlobalEvents.SubWorldChanged, OnSubWorldChanged);

    }

    void OnSubWorldChanged(SubWorld subWorldInfo)
    {
        // The fade is skipped when the name is unchanged, so repeated events for the same world
        // cause no flicker.
        if (worldName.text.Equals(subWorldInfo.gameinfo.worldName))
        {
            return;
        }

        worldName.DOFade(0, 0.5f).OnComplete(() => {
            worldName.text = subWorldInfo.gameinfo.worldName;
            worldName.DOFade(1, 0.5f);
        });
    }

    void OnMapAlphaChange(float alpha)
    {
        // Only an alpha of exactly zero hides; any other value shows. The daily group stays
        // clickable until its fade-out finishes, and becomes clickable again only after it has
        // faded back in.
        if (alpha == 0)
        {
            dailyGroup.DOFade(0, 0.5f).OnComplete(()=> {
                dailyGroup.interactable = false;
            });
            
            worldName.DOFade(0, 0.5f);
        }
        else
        {
            dailyGroup.DOFade(1, 0.5f).OnComplete(() => {
                dailyGroup.interactable = true;
            });
            worldName.DOFade(1, 0.5f);
        }
    }

    void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener<float>(GlobalEvents.MapAlphaChange, OnMapAlphaChange);
        EventUtil.EventDispatcher.RemoveEventListener<SubWorld>(GlobalEvents.SubWorldChanged, OnSubWorldChanged);
    }
}
