/*
 * A text whose rich text holds links (<a href=name>...</a>); a click on a link raises onHrefClick
 * with the link's name.
 */
using UnityEngine.Events;
using UnityEngine.UI;

public class LinkImageText : Text
{
    public class HrefClickEvent : UnityEvent<string>
    {
    }

    public HrefClickEvent onHrefClick = new HrefClickEvent();
}
