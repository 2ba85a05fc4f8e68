/*
 * Toggle button whose label reads sign-out while a Facebook session is active and sign-in
 * otherwise. The label is set in Start, refreshed on the LanguageChanged event, and switched right
 * after each click. A click either logs out and tells ButtonClickFB to show its login state, or
 * starts sign-in through a dialog or the Facebook manager. The listener added in Start is removed
 * in OnDestroy.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class FBlogoutButton : MyButton
{
    public Text txt_name;
    protected override void Start()
    {
        base.Start();
        //设置按纽文本
        if (FB.IsLoggedIn)
        {
            // A localized value may carry a font size after a caret: "Sign out^30" gives the text
            // "Sign out" and size 30. int.Parse throws if the second part isn't a number, and any
            // parts after a second caret are ignored.
            string key = Language.Get("FBSignOut");
            if (key.Contains("^"))
            {
                string[] keys = key.Split('^');
                txt_name.text = keys[0];
                txt_name.fontSize = int.Parse(keys[1]);
            }
            else
            {
                txt_name.text = key;
            }
        }
        else
        {
            string key = Language.Get("FBSignIn");
            if (key.Contains("^"))
            {
                string[] keys = key.Split('^');
                txt_name.text = keys[0];
                txt_name.fontSize = int.Parse(keys[1]);
            }
            else
            {
                txt_name.text = key;
            }
        }

        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.LanguageChanged, OnChangeLanguage);
    }

    private void OnChangeLanguage()
    {
        // Re-reads the label for the current login state after a language change, using the same
        // caret rule as Start.
        if (FB.IsLoggedIn)
        {
            string key = Language.Get("FBSignOut");
            if (key.Contains("^"))
            {
                string[] keys = key.Split('^');
                txt_name.text = keys[0];
                txt_name.fontSize = int.Parse(keys[1]);
            }
            else
            {
                txt_name.text = key;
            }
        }
        else
        {
            string key = Language.Get("FBSignIn");
            if (key.Contains("^"))
            {
                string[] keys = key.Split('^');
                txt_name.text = keys[0];
                txt_name.fontSize = int.Parse(keys[1]);
            }
            else
            {
                txt_name.text = key;
            }
        }
    }

    private void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.LanguageChanged, OnChangeLanguage);
    }

    public override void OnButtonClick()
    {
        base.OnButtonClick();
        //判断状态
        if (FB.IsLoggedIn)
        {
            FBLogin.FBLogout();
            ButtonClickFB.Instance.SetLogin();
            string key = Language.Get("FBSignIn");

            if (key.Contains("^"))
            {
                string[] keys = key.Split('^');
                txt_name.text = keys[0];
                txt_name.fontSize = int.Parse(keys[1]);
            }
            else
            {
                txt_name.text = key;
            }
        }
        else
        {
            // Players without the FbLogined flag get the sign-in dialog, which replaces the
            // current one; the others go straight to the Facebook manager's login.
            if (!AppFacade.Instance.GetDataManager().PlayerData.FbLogined)
            {
                DialogController.instance.ShowDialog(DialogType.FBSignIn, DialogShow.REPLACE_CURRENT, null);
            }
            else
            {
                AppFacade.Instance.GetFaceBookManager().OnLoginClick();
            }

            // The label switches to sign-out before any login result is known, and stays that way
            // until Start or a language change checks FB.IsLoggedIn again.
            string key = Language.Get("FBSignOut");

            if (key.Contains("^"))
            {
                string[] keys = key.Split('^');
                txt_name.text = keys[0];
                txt_name.fontSize = int.Parse(keys[1]);
            }
            else
            {
                txt_name.text = key;
            }
        }
    }
}
