/*
 * Hooks the skin's settings button once SkinManager finishes loading, provided a skin manager
 * exists. A click opens the settings panel through StaticUI and plays the panel sound.
 */
using UnityEngine;

public class SettingButtonScript : MonoBehaviour
{
    public Transform ParenTransform;
    void Start()
    {
        if (SkinManager.instance != null)
        {
            SkinManager.instance.AddLoadedCallback(() =>
            {
                GameObject skin = SkinManager.instance.GetGameObject(this);
                if (skin != null)
                {
                    skin.transform.Find("").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(SettingButtonClick);
                }
            });
        }
    }

    //点击设置按钮
    public void SettingButtonClick()
    {
        MonoSingleton<StaticUI>.Instance.ShowSetting(true);
        Sound.instance.Play(Sound.Others.PanelShow);
    }

}
