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
        // Each call makes a new empty folder, so a test starts on a saved game that no other test
        // has written.
        return Directory.CreateTempSubdirectory("surgery-test-").FullName;
    }

    // Starts the game on the saved game in dir and waits until the main menu is up.
    public static void ToMenu(string dir)
    {
        Game.Start(dir);
        // The loading bar fills in 5 seconds (see StartTests); the rest of the wait covers the
        // menu scene's load.
        Game.Do("wait 7");
        Assert.Equal("MainUI", Application.loadedLevelName);
    }

    public static string Do(string action)
    {
        return Game.Do(action);
    }

    // A saved game of a returning player that also holds these values: pairs of key and value, an int or a
    // long (kept as a string, as the game keeps its times).
    public static string ReturningWith(params object[] keysAndValues)
    {
        string dir = NewData();
        // IsFirstPlay 0 marks a returning player, so the welcome tutorial does not start.
        string json = "{\"IsFirstPlay\":{\"int\":0}";
        // The test i + 1 < Length drops a trailing key that has no value.
        for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
        {
            object v = keysAndValues[i + 1];
            // An int is saved as {"int":v}. Anything else, a long included, is saved as
            // {"string":"v"} in its ToString form.
            json += ",\"" + keysAndValues[i] + "\":" + (v is int ? "{\"int\":" + v + "}" : "{\"string\":\"" + v + "\"}");
        }
        File.WriteAllText(Path.Combine(dir, "prefs.json"), json + "}");
        return dir;
    }

    // Starts a returning player's game on dir and closes the daily bonus that greets him at the main menu.
    public static void ToFreeMenu(string dir)
    {
        ToMenu(dir);
        Do("tap DailyBonus/Frame/CrossBtn");
        Assert.Equal(0, UIManager.Instance.PanelNum);
    }

    // Starts level `index` from the level select, as its button there does, on a returning player's saved game that
    // also holds these values, and waits until its scene is up.
    public static void ToLevel(int index, params object[] keysAndValues)
    {
        object[] values = new object[keysAndValues.Length + 2];
        values[0] = "LevelStar-2";
        values[1] = 1;
        keysAndValues.CopyTo(values, 2);
        ToFreeMenu(ReturningWith(values));
        Do("tap LevelBtn");
        // The button's index is set before the tap, so this one button on Page1 starts any level
        // index.
        Object("Page1/Level0").GetComponent<SingleLevel>().index = index;
        Do("tap Page1/Level0");
        // Three seconds for the level's scene to load.
        Do("wait 3");
    }

    // The aid tutorials, which stop a level the first time they apply, as seen.
    static readonly object[] AidTutorialsSeen = { "HasShowChuChanTutorial", 0, "HasShowAdrenalineTutorial", 0, "HasShowSuperStypic", 0, "HasShowExpertTutorial", 0, "HasShowBloodBagTutorial", 0 };

    // These saved values, and the aid tutorials seen.
    public static object[] AidTutorialsSeenAnd(params object[] keysAndValues)
    {
        object[] values = new object[AidTutorialsSeen.Length + keysAndValues.Length];
        AidTutorialsSeen.CopyTo(values, 0);
        keysAndValues.CopyTo(values, AidTutorialsSeen.Length);
        return values;
    }

    // Starts level `index` for a player who has seen the aid tutorials, with these saved values too, and closes the
    // patient's case.
    public static void ToSeenLevel(int index, params object[] keysAndValues)
    {
        ToLevel(index, AidTutorialsSeenAnd(keysAndValues));
        // A level starts with the patient's case open, and ToLevel leaves it open.
        Do("tap Profile/CrossBtn");
    }

    public static void OpenToolBox()
    {
        // The arrow toggles the box, so it is tapped only while the box is closed.
        if (!UIPlaying.Instance.arrowScript.isShown)
            Do("tap ToolBox/Arrow");
    }

    static float ToolY(int n)
    {
        // Button ToolN's screen y through the UI camera. ToolN must be active, since Object finds
        // no inactive one.
        return UICamera.mainCamera.WorldToScreenPoint(Object("Grid/Tool" + n).transform.position).y;
    }

    // Takes the tool of button ToolN. The first levels advise other tools first: the confirmation that asks so is
    // answered yes.
    public static void TakeTool(int n)
    {
        ScrollTo(n);
        Do("tap Tool" + n);
        Do("tap SBConfirm/Frame/YesBtn");
    }

    // Opens the tool box and scrolls it to button ToolN as a player does, with a drag that starts on a tool on screen
    // that can be taken.
    public static void ScrollTo(int n)
    {
        OpenToolBox();
        // Scrolls until ToolN is between y 100 and 700 on screen.
        while (ToolY(n) < 100f || ToolY(n) > 700f)
        {
            // The shift that would bring ToolN to y 400.
            float shift = 400f - ToolY(n);
            int from = 0;
            // Buttons are numbered from Tool1 with no gap; the first missing number ends the
            // search.
            for (int i = 1; Object("Grid/Tool" + i) != null; i++)
            {
                // Takes the lowest active tool on screen when moving up and the highest when
                // moving down, so the drag can run the whole shift before it leaves the screen.
                if (ToolY(i) > 100f && ToolY(i) < 700f && Object("Grid/Tool" + i).GetComponent<ButtonBase>().isActive && (from == 0 || (shift > 0f) == (ToolY(i) < ToolY(from))))
                {
                    from = i;
                }
            }
            // The end point is clamped to 10–790, so a long shift takes more than one round of the
            // loop.
            Do("drag Tool" + from + " 75," + (int)Mathf.Clamp(ToolY(from) + shift, 10f, 790f));
        }
    }

    // Two fingers set down at `from` and beside it: the one beside is lifted, and the other moves on to `to` and is
    // lifted, a touch whose start a one-finger tool did not see.
    public static void FingerLeftOfTwo(Vector2 from, Vector2 to)
    {
        Vector2 beside = from + new Vector2(40f, 0f);
        Driver.Touch(from, TouchPhase.Began, Vector2.zero);
        Driver.Touch(beside, TouchPhase.Began, Vector2.zero);
        // Both fingers are down in the same frame, so the tool sees two fingers.
        Driver.Step();
        Driver.Touch(from, TouchPhase.Moved, Vector2.zero);
        // With the finger beside it lifted, one finger is left down whose Began the tool saw only
        // as one of two.
        Driver.Touch(beside, TouchPhase.Ended, Vector2.zero);
        Driver.Step();
        for (int i = 1; i <= 5; i++)
        {
            // Five moves of a fifth of the way each, with a delta to match.
            Driver.Touch(from + (to - from) * (i / 5f), TouchPhase.Moved, (to - from) * 0.2f);
            Driver.Step();
        }
        Driver.Touch(to, TouchPhase.Ended, Vector2.zero);
        Driver.Step(11);
    }

    // Signs the patient's case, opened from its button, and waits out the observation that ends the level.
    public static void Sign()
    {
        Do("tap CaseBtn");
        Do("tap Profile/SignName");
        Do("wait 1");
        Do("tap Profile/SignName");
        Do("wait 5");
    }

    // The screen point where the main camera sees this point of the world.
    public static string At(Vector3 world)
    {
        // This uses the main camera, for points in the world; ToolY uses the UI camera.
        Vector3 p = Camera.mainCamera.WorldToScreenPoint(world);
        // Rounded to whole pixels as "x,y", the form that tap and drag take.
        return Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y);
    }

    // The active object at PATH: a path of names from any object of the first name.
    public static GameObject Object(string path)
    {
        // Splits at the first '/' only. The first name may match anywhere in the tree, and the
        // rest is a path below it.
        string[] parts = path.Split(new[] { '/' }, 2);
        foreach (GameObject root in Driver.Roots)
        {
            Transform found = Find(root.transform, parts);
            if (found != null) return found.gameObject;
        }
        return null;
    }

    static Transform Find(Transform t, string[] parts)
    {
        if (t.gameObject.name == parts[0])
        {
            Transform found = parts.Length == 1 ? t : t.Find(parts[1]);
            // An inactive match is passed over and the search goes on.
            if (found != null && found.gameObject.active) return found;
        }
        // Depth first, root by root in Driver.Roots order: the first active match wins.
        for (int i = 0; i < t.childCount; i++)
        {
            Transform found = Find(t.GetChild(i), parts);
            if (found != null) return found;
        }
        return null;
    }
}
