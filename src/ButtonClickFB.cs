/*
 * The Facebook sign-in button of the win screen: a click starts the game's Facebook login, and
 * SetLogin puts the button back to its sign-in label after a logout.
 */
using UnityEngine.UI;

public class ButtonClickFB : MonoSingleton<ButtonClickFB>
{
    public Text label;

    public void OnButtonClick()
    {
        AppFacade.Instance.GetFaceBookManager().OnLoginClick();
    }

    public void SetLogin()
    {
        label.text = Language.Get("FBSignIn");
    }
}
