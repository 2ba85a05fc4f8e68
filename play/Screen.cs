// The host's view of the screen: nothing is drawn, so it lists the active objects with what they show.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

static class Screen
{
    public static void Print()
    {
        Console.WriteLine("== screen: scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        foreach (GameObject root in Engine.Roots())
            if (root.activeInHierarchy) Print(root.transform, root.name);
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
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) Print(child, path + "/" + child.name);
    }
}
