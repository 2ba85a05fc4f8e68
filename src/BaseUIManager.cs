/*
 * On Start, registers each element listed in the inspector under its UiElementEnum and has its
 * ElementAnims subscribe to panel events; OnDestroy unsubscribes them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseUIManager : MonoBehaviour
{
    [Header("需要移动的元素")]
    [SerializeField]
    protected UiElement[] Uis;
    
    Dictionary<UiElementEnum,BaseElementUI> uis =new Dictionary<UiElementEnum, BaseElementUI>();

    void Start()
    {
        for (int i = 0; i < Uis.Length; i++)
        {
            // A repeated TypeElement is skipped whole, so its animations are never initialised.
            if (!uis.ContainsKey(Uis[i].TypeElement))
            {
                uis.Add(Uis[i].TypeElement,Uis[i].UiElementClass);
                Uis[i].Init();
            }
        }
    }
    
    void OnDestroy()
    {
        for (int i = 0; i < Uis.Length; i++)
        {
            // Destroy runs on every entry, including the skipped duplicates.
            Uis[i].Destroy();
        }
    }

    [Serializable]
    public class UiElement
    {
        public UiElementEnum TypeElement;
        public BaseElementUI UiElementClass;
        [Header("动画行为")]
        [SerializeField] public ElementAnim[] ElementAnims;
        
        public void Init()
        {
            // Each animation is bound to this entry's element, which it drives when its panel
            // event arrives.
            for (int j = 0; j < ElementAnims.Length; j++)
            {
                ElementAnims[j].Init(UiElementClass);
            }    
        }
        
        public void Destroy()
        {
            for (int j = 0; j < ElementAnims.Length; j++)
            {
                ElementAnims[j].Destroy();
            }    
        }
    }
    
    
}
