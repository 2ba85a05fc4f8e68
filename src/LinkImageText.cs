/*
 * A text whose rich text holds links (<a href=name>...</a>). onHrefClick is the event that a click on a
 * link raises with the link's name; finding the link under a click takes the text's drawn layout, so
 * nothing raises it here.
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
