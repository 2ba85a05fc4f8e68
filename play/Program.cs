// Stands in for the Unity player: registers the scene table, loads the first scene ("Init", or the one --scene names),
// runs the frame loop, then reads one command a line from standard input (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static int Main(string[] args)
    {
        int frames = 300;
        string scene = SceneDefine.LOADIND_SCENE;
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
            if (args[i] == "--scene") scene = args[i + 1];
            if (args[i] == "--notification") IronSourceAgent.NotificationBackId = int.Parse(args[i + 1]);
            if (args[i] == "--notifications" && args[i + 1] == "off") IronSourceAgent.RemovePushAuthentication();
        }

        SceneTable.RegisterAll();
        SceneManager.LoadScene(scene);
        Engine.RunFrames(frames);

        string line;
        while (!Engine.QuitRequested && (line = Console.In.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            try { Run(words); }
            catch (Exception e) { Console.WriteLine("command failed: " + line + ": " + e.Message); }
        }
        Console.WriteLine("stopped after " + Time.frameCount + " frames");
        return 0;
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "frames":
                Engine.RunFrames(int.Parse(words[1]));
                break;
            case "click":
                EventSystem.Click(Find(words[1]));
                Engine.RunFrames(1);
                break;
            case "send":
                GameObject receiver = Find(words[1]);
                receiver.SendMessage(words[2], words.Length > 3 ? Argument(receiver, words[2], string.Join(" ", words.Skip(3))) : null);
                Engine.RunFrames(1);
                break;
            case "type":
                TypeText(Find(words[1]), string.Join(" ", words.Skip(2)));
                Engine.RunFrames(1);
                break;
            case "pause":
                // A player going to the background loses the focus, then pauses; coming back, it resumes, then has the focus.
                Engine.Broadcast("OnApplicationFocus", false);
                Engine.Broadcast("OnApplicationPause", true);
                break;
            case "resume":
                Engine.Broadcast("OnApplicationPause", false);
                Engine.Broadcast("OnApplicationFocus", true);
                Engine.RunFrames(1);
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                Engine.RunFrames(2);
                break;
            case "drag":
                Drag(words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray());
                break;
            case "screen":
                Screen.Print();
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("unknown command: " + string.Join(" ", words));
                break;
        }
    }

    /// <summary>The active object at the path; "Name#2" is the second of the active siblings named Name, as screen prints them.</summary>
    static GameObject Find(string path)
    {
        IEnumerable<Transform> level = Engine.Roots().Where(r => r.activeSelf).Select(r => r.transform);
        Transform found = null;
        foreach (string part in path.Trim('/').Split('/'))
        {
            found = level.FirstOrDefault(t => Screen.Name(t, level) == part);
            if (found == null) throw new ArgumentException("no active object at " + path);
            level = found.Cast<Transform>().Where(t => t.gameObject.activeSelf);
        }
        return found.gameObject;
    }

    /// <summary>The argument as the type of the receiving method's parameter (int, float, bool, an enum...).</summary>
    static object Argument(GameObject receiver, string method, string text)
    {
        Type type = receiver.GetComponents<MonoBehaviour>()
            .SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(m => m.Name == method && m.GetParameters().Length == 1)
            .Select(m => m.GetParameters()[0].ParameterType).FirstOrDefault() ?? typeof(string);
        return type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Types text into an input field (or the text that a field shows), as the on-screen keyboard does.</summary>
    static void TypeText(GameObject target, string text)
    {
        var input = target.GetComponent<InputField>();
        if (input != null) input.text = text;
        else target.GetComponent<Text>().text = text;
    }

    /// <summary>Mouse down at the first point, moves through the others, up at the last, a frame each.</summary>
    static void Drag(float[] xy)
    {
        for (int i = 0; i + 1 < xy.Length; i += 2)
        {
            Input.SetPointer(true, new Vector3(xy[i], xy[i + 1], 0));
            Engine.RunFrames(1);
        }
        Input.SetPointer(false, new Vector3(xy[xy.Length - 2], xy[xy.Length - 1], 0));
        Engine.RunFrames(2);
    }
}
