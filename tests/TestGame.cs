using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game once for the whole test run, through the host's scene and the start, on fresh player data.
/// </summary>
public static class TestGame
{
    private static bool started;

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
}
