using System;
using System.IO;
using BrataRen.CityMerge;
using BrataRen.CityMerge.Data;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Analytics;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game once for the whole test run, through the host's scene and the start, on fresh player data,
/// and plays the host's lines.
/// </summary>
public static class TestGame
{
    private static bool started;

    public static DataProvider Data
    {
        get
        {
            Start();
            return ServiceLocator.Instance.GetService<DataProvider>();
        }
    }

    public static PlayerData Player => Data.GetSingleData<PlayerData>();
    public static AnalyticsService Analytics => (AnalyticsService)ServiceLocator.Instance.GetService<IAnalyticsService>();

    public static void Start()
    {
        if (!started)
        {
            started = true;
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            Host.BuildScene();
        }
    }

    /// <summary>
    /// Plays the lines and returns what the game printed.
    /// </summary>
    public static string Play(params string[] lines)
    {
        Start();
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            Array.ForEach(lines, Host.Run);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static bool Shown(string path)
    {
        return GameObject.Find(path) != null;
    }

    public static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }

    public static T Value<T>(string path)
    {
        return GameDataContext.Instance.GetValue<T>(path);
    }

    /// <summary>
    /// The player's data as the game saved it.
    /// </summary>
    public static PlayerData Saved()
    {
        var reloaded = new DataProvider();
        reloaded.RegisterProvider(ServiceLocator.Instance.GetService<IPersistencyService>());
        return reloaded.GetSingleData<PlayerData>();
    }
}
