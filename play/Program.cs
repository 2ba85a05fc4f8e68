// Stands in for the Unity player: registers the scene table, loads the first scene ("Init"), runs the frame loop,
// then reads one command a line from standard input (see README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

static class Program
{
    static int Main(string[] args)
    {
        int frames = 300;
        for (int i = 0; i < args.Length - 1; i++)
            if (args[i] == "--frames") frames = int.Parse(args[i + 1]);

        SceneTable.RegisterAll();
        SceneManager.LoadScene(SceneDefine.LOADIND_SCENE);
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
                Find(words[1]).SendMessage(words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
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

    static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) throw new ArgumentException("no active object at " + path);
        return go;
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
