/*
 * Base of the buttons that handle their own click: Start hooks OnButtonClick to the Button on the
 * same object, and a click plays the button sound before the subclass acts.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyButton : MonoBehaviour
{
    protected Button button;

    protected virtual void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnButtonClick);
    }

    public virtual void OnButtonClick()
    {
        Sound.instance.PlayButton();
    }
}
