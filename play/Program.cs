// Stands in for the Unity player: runs the frame loop, then reads one command a line from standard input.
using System;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        int frames = 300;
        for (int i = 0; i < args.Length - 1; i++)
            if (args[i] == "--frames") frames = int.Parse(args[i + 1]);

        Engine.RunFrames(frames);
        string line;
        while (!Engine.QuitRequested && (line = Console.In.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            switch (words[0])
            {
                case "frames": Engine.RunFrames(int.Parse(words[1])); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
        }
        Console.WriteLine("stopped after " + Time.frameCount + " frames");
        return 0;
    }
}
