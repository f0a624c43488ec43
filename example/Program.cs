using System;
using UnityEngine;

// The start of the game outside Unity: settings, the scene, a first frame, then host actions from stdin.
//   --platform NAME   RuntimePlatform (default LinuxPlayer; an editor platform turns on the debug keys)
//   --data DIR        save folder (Application.persistentDataPath; default a new temp folder)
//   --test-level      a TestLevelOnStart in the scene: the run starts at once
public static class Program
{
    public static void Main(string[] args)
    {
        var platform = RuntimePlatform.LinuxPlayer;
        string data = null;
        bool testLevel = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--platform": platform = Enum.Parse<RuntimePlatform>(args[++i], true); break;
                case "--data": data = args[++i]; break;
                case "--test-level": testLevel = true; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return;
            }
        }

        Engine.Reset();
        Application.platform = platform;
        if (data != null)
        {
            Application.persistentDataPath = data;
        }

        var host = new Host(KayakScene.Build(testLevel));
        Engine.Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            try
            {
                Console.Write(host.Run(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }
}
