using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the host, as a player does, on a fresh saved game.
static class Play
{
    public static string NewData()
    {
        return Directory.CreateTempSubdirectory("surgery-test-").FullName;
    }

    // Starts the game on the saved game in dir and waits until the main menu is up.
    public static void ToMenu(string dir)
    {
        Game.Start(dir);
        Game.Do("wait 7");
        Assert.Equal("MainUI", Application.loadedLevelName);
    }

    // A saved game of a returning player: the tutorial is behind him.
    public static string Returning()
    {
        string dir = NewData();
        ToMenu(dir);
        DataManager.Instance.IsFirstPlay = false;
        return dir;
    }

    public static string Do(string action)
    {
        return Game.Do(action);
    }
}
