/*
 * Base behaviour for modal UI dialogs. Start attaches the canvas to the main camera, picks the
 * mask sprite, moves the listed transforms down when CUtils.IsIphoneX is true, and registers a
 * back-key listener that OnDestroy removes. Show activates the object and fires the "show"
 * trigger. Close fires "hide" and then calls DoClose, which destroys the object or, when isStatic
 * is set, deactivates it for reuse. The fields isShowing and isAnimPlaying are shared state that
 * control both Close and back-key handling, and subclasses read the values given to SetData and
 * SetParam.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;


[RequireComponent(typeof(CanvasGroup))]
public class Dialog : MonoBehaviour
{
    [Header("Dialog基类数据")]
    public Animator anim;
    public AnimationClip hidingAnimation;
    public DialogType dialogType;
    public bool isStatic=false;//是否是静态Dialog，静态Dialog不会被销毁
    public DialogData dialogData = new DialogData(0);
    public Image maskImage;//遮罩图片

    public Action<Dialog> onDialogOpened;
    public Action<Dialog> onDialogClosed;

    public List<Transform> IphoneXAdjustComp;//需要额外调整适配Iphone X的组件


    /// <summary>
    /// True from Show until Close or Hide; onBackPressed, Close and IsShowing all read it.
    /// </summary>
    private bool isShowing = false;
    /// <summary>
    /// True for 0.5 s after Show when an Animator is set; during that time the back key is consumed
    /// but does not close the dialog.
    /// </summary>
    private bool isAnimPlaying = false;
    public bool canClose = true;

    protected DialogParams dialogParams;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        if (Camera.main)//获取主相机深度
        {
            GetComponent<Canvas>().worldCamera = Camera.main;
            // The main camera depth is raised to 3 while a dialog exists, and OnDestroy sets it
            // back to 1 whichever dialog is destroyed.
            Camera.main.depth = 3;
        }

        //遮罩应该寻找最近的canvascaler，判断组件所在的场景,适配背景图片
        CheckMask();
        ////特殊针对iphonex做额外调整
        CheckIphoneX();
        //page的back键事件统一由dialog管理
        AppFacade.Instance.GetKeyEventManager().AddBackPressListener(KeyEventManager.Priority.hppp, onBackPressed);

        var scaler = GetComponent<CanvasScaler>();
        if (CUtils.IsWiderThanDesign() && scaler != null)
        {
            // A value of 1 makes the canvas scale from screen height alone on screens wider than
            // the design ratio.
            scaler.matchWidthOrHeight = 1f;
        }
    }

    protected virtual void CheckIphoneX()
    {
        //iPhone X 系列
        if (CUtils.IsIphoneX())
        {
            foreach (var com in IphoneXAdjustComp)
            {
                // The shift is additive, so each listed transform moves 88 units down in local
                // space every time CheckIphoneX runs.
                com.localPosition += new Vector3(0, -88, 0);
            }
        }
    }

    private void CheckMask()
    {
        // Scene index 1 is read only when more than one scene is loaded; every other case gets
        // exceptGameMask.
        if (SceneManager.sceneCount > 1)
        {
            //当前是butterfly关卡下，就给dialog蝴蝶墙背景
            var sceneName = SceneManager.GetSceneAt(1).name;
            if (sceneName == "ButterFlyGameScene")
            {
                maskImage.sprite = MonoSingleton<StaticUI>.Instance.dialogMask;
            }
            else
            {
                maskImage.sprite = MonoSingleton<StaticUI>.Instance.exceptGameMask;
            }
        }
        else
        {
            maskImage.sprite = MonoSingleton<StaticUI>.Instance.exceptGameMask;
        }
    }

    protected virtual void OnDestroy()
    {
        AppFacade.Instance.GetKeyEventManager().RemoveBackPressListener(KeyEventManager.Priority.hppp, onBackPressed);
        if (Camera.main)
        {
            Camera.main.depth = 1;
        }
    }

    //方法返回ture表示back键消费掉，不会继续传向mainPageController
    protected virtual bool onBackPressed() 
    {
        // Example: a press 0.3 s after Show on a dialog with an Animator finds isAnimPlaying still
        // true, so the second branch consumes the key and nothing closes.
        if(canClose && isShowing && !isAnimPlaying)
        {
            CloseByBackPress();
            return true;
        }
        else if(isShowing || isAnimPlaying)//如果其他界面open，点back会导致当前dialog动画播放，反复播放，这里返回true
        {
            return true;
        } 
        return false;
    }
    
    //父类调用关闭方法，需要添加清理数据的时候，去改变dialogData的数据
    protected virtual void CloseByBackPress()
    {
        Close();
    }

    public void SetData(DialogData dialogData)
    {
        this.dialogData = dialogData;
    }
    
    public void SetParam(DialogParams param)
    {
        dialogParams = param;
    }

    //子类去初始化数据——每个子类实现该方法
    public virtual void RefreshData()
    {
        
    }

    protected virtual void Update()
    {
        
    }

    public virtual void ReActive()
    {
    }

    protected virtual void Leave()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
        ReActive();
        isShowing = true;
        if (anim != null)
        {
            isAnimPlaying = true;
            anim.SetTrigger("show");
            // The 0.5 s is fixed and is not tied to the length of the show clip.
            Timer.Schedule(this, 0.5f, () =>
            {
                isAnimPlaying = false;
            });
        }
        if(onDialogOpened!=null)
        {
            onDialogOpened(this);
        }
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.MapHandGuideClose);
        
        Sound.instance.Play(Sound.Others.PanelShow);
    }

    public virtual void Close()
    {
        if (!isShowing) return;//这句话保证不会被回调两次
        isShowing = false;
        // Without an Animator or a hiding clip, DoClose runs at once; otherwise isDialogInClosing
        // stays true for hidingAnimation.length seconds until DoClose clears it.
        if (anim != null && hidingAnimation!=null)
        {
            StaticUI.Instance.isDialogInClosing = true;
            anim.SetTrigger("hide");
            Timer.Schedule(this, hidingAnimation.length, DoClose);
        }
        else
        {
            DoClose();
        }
        // onDialogClosed fires right away, before the hide animation ends and before the object is
        // destroyed or deactivated.
        if(onDialogClosed != null)
        {
            onDialogClosed(this);
        }
        Sound.instance.Play(Sound.Others.PanelClose);
    }

    public virtual void CloseButton()
    {
        Close();
    }

    protected void DoClose()
    {
        // A static dialog is kept for the next Show: Leave runs, the animator's scale is set back
        // to one so the next Show starts at full size, and the object is deactivated.
        if (!isStatic)
        {
            Destroy(gameObject);
        }
        else
        {
            Leave();
            if (anim != null) anim.transform.localScale = Vector3.one;
            gameObject.SetActive(false);
        }
        StaticUI.Instance.isDialogInClosing = false;
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.MapHandGuideShow);
    }

    /// <summary>
    /// Deactivates at once, unlike Close: no animation, callbacks, sound, Leave or events.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        isShowing = false;
    }

    //是否已经加载完毕
    public bool IsIdle()
    {
        // 动画持续状态需要判断动画是否已经播放
        if(anim != null)
        {
            // Any current state on layer 0 not named Idle returns false, and a dialog with no
            // Animator always counts as idle.
            var info = anim.GetCurrentAnimatorStateInfo(0);
            return info.IsName("Idle");
        }
        return true;
    }

    //是否正在显示
    public bool IsShowing()
    {
        return isShowing;
    }

    public bool IsPlaying()
    {
        return isAnimPlaying;
    }

    public virtual void OnDialogDestroy()
    {
    }
    
    public void PlayButton()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
    }
    
    /// <summary>
    /// Calls the virtual Close, so a subclass override still decides whether the dialog really
    /// closes.
    /// </summary>
    public void ClickClose()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        Close();
    }
}
