// The host: does the engine's part for the game. It builds the scene, runs the MonoBehaviour lifecycle and
// reads the player's lines from standard input.
using System;
using System.Globalization;
using BrataRen.CityMerge;
using UnityEngine;

public static class Host
{
    public static void BuildScene()
    {
        new GameObject("start").AddComponent<GameStart>();
        Engine.Frame(0);
    }

    public static void Run(string line)
    {
        var words = line.Split(' ', 2);
        switch (words[0])
        {
            case "wait":
                var seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
                for (var i = 0; i < seconds * 10; i++)
                {
                    Engine.Frame(0.1f);
                }
                break;
            default:
                Console.WriteLine("Unknown line: " + line);
                break;
        }
    }

    public static void Main()
    {
        BuildScene();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Run(line);
        }
        PlayerPrefs.Save();
    }
}
