// The host's view of the screen: nothing is drawn, so it lists the active objects with what they show. Of active
// siblings with the same name, the second and later are printed "Name#2", "Name#3"..., as the host's paths name them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

static class Screen
{
    public static void Print()
    {
        Console.WriteLine("== screen: scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Transform[] roots = Engine.Roots().Where(r => r.activeSelf).Select(r => r.transform).ToArray();
        foreach (Transform root in roots) Print(root, Name(root, roots));
        Console.WriteLine("== end of screen");
    }

    static void Print(Transform t, string path)
    {
        var shown = new StringBuilder();
        foreach (Component c in t.GetComponents<Component>())
        {
            switch (c)
            {
                case Text text when text.enabled && !string.IsNullOrEmpty(text.text): shown.Append(" text=\"" + text.text + "\""); break;
                case Image image when image.enabled && image.sprite != null && image.sprite.name != "": shown.Append(" sprite=" + image.sprite.name); break;
                case Toggle toggle: shown.Append(" isOn=" + toggle.isOn); break;
                case InputField input: shown.Append(" input=\"" + input.text + "\""); break;
                case TextMesh mesh when !string.IsNullOrEmpty(mesh.text): shown.Append(" text=\"" + mesh.text + "\""); break;
                case SpriteRenderer sprite when sprite.enabled && sprite.sprite != null && sprite.sprite.name != "": shown.Append(" sprite=" + sprite.sprite.name); break;
                case Button button when !button.interactable: shown.Append(" (disabled)"); break;
            }
        }
        if (shown.Length > 0) Console.WriteLine(path + shown);
        Transform[] children = t.Cast<Transform>().Where(c => c.gameObject.activeSelf).ToArray();
        foreach (Transform child in children) Print(child, path + "/" + Name(child, children));
    }

    /// <summary>The object's name, with "#n" when it is the n-th (n > 1) of the active siblings of that name.</summary>
    public static string Name(Transform t, IEnumerable<Transform> activeSiblings)
    {
        int n = activeSiblings.TakeWhile(s => s != t).Count(s => s.name == t.name) + 1;
        return n == 1 ? t.name : t.name + "#" + n;
    }
}
