/*
 * Ties one element to one panel. Init subscribes Anim to MapPanelAnim, and each event for the
 * matching PanelType fades or slides the bound element in when the flag is true and out when it is
 * false.
 */
using System;
using EventUtil;
using UnityEngine;


[Serializable]
public class ElementAnim
{
    [Header("面板")]
    [SerializeField]public PanelType type;
    [Header("对应面板出现的动画")] 
    [SerializeField] public UiElementAnimType AnimType;
    
    private BaseElementUI ui;
    
    public void Init(BaseElementUI ui)
    {
        this.ui = ui;
        EventDispatcher.AddEventListener<PanelType,bool>(GlobalEvents.MapPanelAnim, Anim);    
    }

    public void Destroy()
    {
        // Removal finds the listener because delegates for the same method on the same instance
        // compare equal.
        EventDispatcher.RemoveEventListener<PanelType,bool>(GlobalEvents.MapPanelAnim, Anim);
    }

    private void Anim(PanelType type,bool inOut)
    {
        if(this.type != type)
            return;
        // Animation types other than Fade and Move do nothing.
        switch (AnimType)
        {
            case UiElementAnimType.Fade:
                if (inOut)
                {
                    ui.FadeIn();
                }
                else
                {
                    ui.FadeOut();
                }
                break;
            case UiElementAnimType.Move:
                if (inOut)
                {
                    ui.MoveIn();
                }
                else
                {
                    ui.MoveOut();

                }
                break;
        }
    }
}
