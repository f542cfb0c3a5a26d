/*
 * Drives whole levels through Play: it loads a level with seeded save data, taps, drags and waits,
 * then reads the "show" dump or fields of the running singletons. OperationTests follows index 12
 * from the level select through tools, camera, pause, bleeding and signing to the win, and index 0
 * through the tutorial and the CT bed. OperationRuleTests enables the win panel, or sets health
 * and bleeding directly, to check scene choice, early-level discounts, the health ceiling, and how
 * stars and reward are counted.
 */
using UnityEngine;
using Xunit;

// Playing a level: its scene, the HUD, tools, pause, health and the finish.
public class OperationTests
{
    // No. 10 (index 12) is a heart transplant in the operation room and not one of the tutorial levels.
    const int PlainLevel = 12;

    /// <summary>
    /// Passes any extra saved key/value pairs straight to Play.ToSeenLevel for index 12.
    /// </summary>
    static void ToPlainLevel(params object[] keysAndValues)
    {
        Play.ToSeenLevel(PlainLevel, keysAndValues);
    }

    [Fact]
    public void AnOpenLevelLoadsItsSceneAndTheHudShowsThePatientsCaseHealthAndTools()
    {
        // One star on index -2 is seeded so that Level0 on the first page is open.
        Play.ToFreeMenu(Play.ReturningWith("LevelStar-2", 1));
        Play.Do("tap LevelBtn");
        // Level0 is index 0, a heart transplant; starting it spends one energy, hence 7/8 on the
        // HUD.
        Play.Do("tap Page1/Level0");
        Play.Do("wait 3");
        Assert.Equal("OperationScence", Application.loadedLevelName);
        string screen = Play.Do("show");
        Assert.Contains("panel UIRoot/Playing (depth 0)", screen);
        // Health starts at 4000, the same ceiling the rule tests clamp to.
        Assert.Contains("Playing/Top/HpSlider/Val \"4000\"", screen);
        Assert.Contains("Playing/Top/Bleeding/Val \"0\"", screen);
        // Only the start of the timer is matched, since time passes before the dump.
        Assert.Contains("Playing/Top/Time \"[ffffff]00:00:", screen);
        Assert.Contains("Playing/EnergyBtn/EnergyNum \"7/8\"", screen);
        Assert.Contains("Playing/Profile/Operation \"Heart transplant", screen);
        Assert.Contains("Grid/Tool4/Name \"SCALPEL\"", screen);
        Assert.Contains("Grid/Tool5/Name \"RETRACTOR\"", screen);
        Assert.Contains("panel UIRoot/SBTutorial", screen);    // No. 1 teaches its steps

        // A new player is led from the welcome to Ex. 1
        Play.ToMenu(Play.NewData());
        // A new player's welcome is closed with BackBtn; Tutorial/Level1 then loads level index -4
        // in the operation scene.
        Play.Do("tap BackBtn");
        Play.Do("wait 2");
        Play.Do("tap LevelBtn");
        Play.Do("tap Tutorial/Level1");
        Play.Do("wait 3");
        Assert.Equal("OperationScence", Application.loadedLevelName);
        Assert.Equal(-4, DataManager.Instance.curLevelIndex);
        screen = Play.Do("show");
        Assert.Contains("panel UIRoot/Playing", screen);
        Assert.Contains("panel UIRoot/Tutorial", screen);
    }

    [Fact]
    public void ATakenToolFollowsTheFingerCancelPutsItBackAndTheCameraMovesInAndOut()
    {
        ToPlainLevel();
        Play.Do("tap ToolBox/Arrow");
        // Tool3 gives a held tool whose ToolFunMgr is enabled while it is held.
        Play.Do("tap Tool3");
        GameObject tool = SelectTool.Instance.curTool;
        Assert.Equal("Syrine(Clone)", tool.name);
        Assert.True(tool.GetComponent<ToolFunMgr>().enabled);
        Assert.Contains("* UIRoot/Playing/SelectedTool/CancelBtn", Play.Do("show"));

        Camera toolCam = SelectTool.Instance.toolCamera;
        // After a drag ending at 300,500, the tool, seen through the tool camera, sits within 5
        // pixels of that end point.
        Play.Do("drag 200,300 300,500");
        Vector3 seen = toolCam.WorldToScreenPoint(tool.transform.position);
        Assert.InRange(seen.x, 295f, 305f);
        Assert.InRange(seen.y, 495f, 505f);

        // Cancel clears curTool and hides its own button.
        Play.Do("tap SelectedTool/CancelBtn");
        Assert.Null(SelectTool.Instance.curTool);
        Assert.DoesNotContain("SelectedTool/CancelBtn", Play.Do("show"));

        OperationCamMov cam = OperationCamMov.Instance;
        Vector3 outPos = cam.transform.position;
        // Called directly: the second argument is where the camera ends up. Two seconds are enough
        // for isIn to be set, isMoving to clear and the mask to show.
        cam.CanMoveIn(Vector3.zero, new Vector3(1f, 15f, -6f), new Vector3(1f, 1f, -6f));
        Assert.True(cam.isMoving);
        Play.Do("wait 2");
        Assert.True(cam.isIn);
        Assert.False(cam.isMoving);
        Assert.Equal(new Vector3(1f, 15f, -6f), cam.transform.position);
        Assert.True(cam.maskGo.active);
        // Moving out returns to the position recorded before the move in and hides the mask.
        cam.CanMoveOut();
        Play.Do("wait 2");
        Assert.False(cam.isIn);
        Assert.Equal(outPos, cam.transform.position);
        Assert.False(cam.maskGo.active);

        // The angle the expert sets is where the next move in starts and turns from; the move out comes back as before
        Vector3 outAngle = cam.transform.eulerAngles;
        // The next move in starts from x about 60 (checked 0.04 s in) and ends with y turned to
        // 90.
        cam.SetStartMovInAngle(new Vector3(60f, 90f, 0f));
        cam.CanMoveIn(Vector3.zero, new Vector3(1f, 15f, -6f), new Vector3(1f, 1f, -6f));
        Play.Do("wait 0.04");
        Assert.InRange(cam.transform.eulerAngles.x, 60f, 62f);
        Play.Do("wait 2");
        Assert.InRange(cam.transform.eulerAngles.y, 89.9f, 90.1f);
        // Moving out again restores the y angle held before, within 0.1 degree.
        cam.CanMoveOut();
        Play.Do("wait 2");
        Assert.InRange(cam.transform.eulerAngles.y, outAngle.y - 0.1f, outAngle.y + 0.1f);
    }

    [Fact]
    public void PauseStopsTheLevelResumeGoesOnAndGivingUpAsksThenFails()
    {
        ToPlainLevel();
        // Time.timeScale 0 freezes the level clock: milliSecPast must not grow over a two-second
        // wait.
        Play.Do("tap PauseBtn");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("panel UIRoot/Pause", Play.Do("show"));
        long past = DataManager.Instance.milliSecPast;
        Play.Do("wait 2");
        Assert.Equal(past, DataManager.Instance.milliSecPast);

        // Resume restores timeScale 1, so a one-second wait moves the clock on.
        Play.Do("tap Pause/Frame/ResumeBtn");
        Assert.Equal(1f, Time.timeScale);
        Play.Do("wait 1");
        Assert.True(DataManager.Instance.milliSecPast > past);
        Assert.DoesNotContain("panel UIRoot/Pause", Play.Do("show"));

        Play.Do("tap PauseBtn");
        // Giving up asks GiveUpComfirm first: No dismisses only that prompt, Yes opens GameFail.
        Play.Do("tap Pause/Frame/GiveUpBtn");
        Play.Do("tap GiveUpComfirm/Frame/NoBtn");
        Assert.DoesNotContain("panel UIRoot/GiveUpComfirm", Play.Do("show"));
        Play.Do("tap Pause/Frame/GiveUpBtn");
        Play.Do("tap GiveUpComfirm/Frame/YesBtn");
        Assert.Contains("panel UIRoot/GameFail", Play.Do("show"));
    }

    // No. 1, given up after its nurse's words, and tried again: the CT room, where she speaks first too
    static void GiveUpNo1AndTryAgain()
    {
        for (int i = 0; i < 3; i++)
        {
            Play.Do("tap SBTutorial/BackBtn");
            Play.Do("wait 1");
        }
        Play.Do("tap SBTutorial/ProfileCrossBtn");
        Play.Do("wait 1");
        Play.Do("tap 240,400");
        Play.Do("tap 240,400");
        Play.Do("tap PauseBtn");
        Play.Do("tap Pause/Frame/GiveUpBtn");
        Play.Do("tap GiveUpComfirm/Frame/YesBtn");
        Play.Do("wait 1");
        // TryAgain from the fail panel of index 0 loads the CT room rather than the operation
        // scene.
        Play.Do("tap GameFail/Paper/TryAgainBtn");
        Play.Do("wait 3");
        Assert.Equal("CTRoom", Application.loadedLevelName);
        // Four back taps here, one more than before the give-up.
        for (int i = 0; i < 4; i++)
        {
            Play.Do("tap SBTutorial/BackBtn");
            Play.Do("wait 1");
        }
    }

    // Pushes the CT bed into the machine in this many even pushes.
    static void PushBed(int pushes)
    {
        Transform bed = Play.Object("CTBed").transform;
        CTBed script = bed.GetComponent<CTBed>();
        // The full travel is split evenly, so 4 pushes move a quarter of endPos - startPos each.
        // Each drag starts at the bed's current position, so the pushes add up to endPos within
        // 0.01.
        Vector3 step = (script.endPos - script.startPos) / pushes;
        for (int i = 0; i < pushes; i++)
            Play.Do("drag " + Play.At(bed.position) + " " + Play.At(bed.position + step));
        Assert.True(Vector3.Distance(script.endPos, bed.position) < 0.01f);
    }

    [Fact]
    public void No1TriedAgainGoesThroughTheCtBedGameAndItsResultToTheOperation()
    {
        Play.ToLevel(0);
        GiveUpNo1AndTryAgain();

        // Pushed in at one go, too fast for the green bar's zone: the CT fails and is not counted; the case comes up,
        // and closed, the patient goes on to the operation
        int cts = DataManager.Instance.CTNumber;
        // One push covers the whole travel in a single drag: b_CTBedGameFail is set and CTNumber
        // stays the same.
        PushBed(1);
        Assert.True(UIPlaying.Instance.b_CTBedGameFail);
        Assert.Equal(cts, DataManager.Instance.CTNumber);
        Play.Do("wait 1");
        Assert.Contains("panel UIRoot/Playing/Profile", Play.Do("show"));
        Play.Do("tap Profile/CrossBtn");
        Play.Do("wait 3");
        Assert.Equal("OperationScence", Application.loadedLevelName);

        // Pushed in evenly: the CT is counted and its result, the operation, is in the case, in the CT room and on
        GiveUpNo1AndTryAgain();
        // Four even pushes pass: the flag stays false and CTNumber rises by one.
        PushBed(4);
        Assert.False(UIPlaying.Instance.b_CTBedGameFail);
        Play.Do("wait 1");
        // The case must name the operation followed by a colon, in the CT room and again after the
        // operation scene loads.
        string result = "Playing/Profile/Operation \"Heart transplant:";
        Assert.Contains(result, Play.Do("show"));
        Assert.Equal(cts + 1, DataManager.Instance.CTNumber);
        Play.Do("tap Profile/CrossBtn");
        Play.Do("wait 3");
        Assert.Equal("OperationScence", Application.loadedLevelName);
        // Still level index 0 after the CT detour.
        Assert.Equal(0, DataManager.Instance.curLevelIndex);
        Assert.Contains(result, Play.Do("show"));
    }

    [Fact]
    public void BleedingDrainsHealthAndAtZeroTheLevelIsLost()
    {
        ToPlainLevel("CashNum", 300);
        // Bleeding of 400 drains about 400 health a second: after 2 s health is near 4000 - 800 =
        // 3200. Ten more seconds take it past zero.
        UIPlaying.Instance.LoseHealthVal = 400;
        Play.Do("wait 2");
        Assert.InRange(UIPlaying.Instance.CurHalth, 3100f, 3300f);
        Assert.Contains("Playing/Top/Bleeding/Val \"400\"", Play.Do("show"));

        Play.Do("wait 10");
        // At zero handleFail is set and GameFail opens; DeathNum reads 1 after this loss.
        Assert.True(UIPlaying.Instance.handleFail);
        Assert.Contains("panel UIRoot/GameFail", Play.Do("show"));
        Assert.Equal(300, DataManager.Instance.CashNum);    // a lost level pays nothing
        Assert.Equal(1, DataManager.Instance.DeathNum);
    }

    [Fact]
    public void TheBloodBagBoughtInTheShopGivesHealthAndIsSpent()
    {
        // The saved key is "ShopToolType" followed by the enum's number; 2 bags are seeded.
        ToPlainLevel("ShopToolType" + (int)DataManager.ShopToolType.BloodBag, 2);
        Assert.Equal(2, DataManager.Instance.GetToolNum(DataManager.ShopToolType.BloodBag));
        // With no bleeding, health stays at 2500 through the wait. One bag adds 1000, to 3500, and
        // uses one bag, 2 to 1.
        UIPlaying.Instance.CurHalth = 2500;
        Play.Do("wait 1");
        Play.Do("tap BloodBagBtn");
        Play.Do("wait 1");
        Assert.Equal(3500f, UIPlaying.Instance.CurHalth, 0);
        Assert.Equal(1, DataManager.Instance.GetToolNum(DataManager.ShopToolType.BloodBag));
    }

    [Fact]
    public void SigningWithTheKeyStepDoneWinsPaysStarsAndOpensTheNextLevel()
    {
        // 16 stars won before; No. 11 asks 19
        ToPlainLevel("CashNum", 100, "LevelStar0", 3, "LevelStar1", 3, "LevelStar2", 3, "LevelStar4", 3, "LevelStar5", 3);
        // CaseBtn opens the profile, where SignName/Lock shows signing is closed until the key
        // step is done.
        Play.Do("tap CaseBtn");
        Assert.Contains("SignName/Lock", Play.Do("show"));    // no signing before the key step
        Play.Do("tap Profile/CrossBtn");

        // Set directly, so Play.Sign can win without the operation being done.
        DataManager.Instance.isKeyStepFinish = true;
        Play.Sign();
        string screen = Play.Do("show");
        Assert.Contains("panel UIRoot/GameWin", screen);
        // With full health, no bleeding and little time spent, all three stars are won.
        Assert.Equal(3, DataManager.Instance.GetLevelStar(PlainLevel));
        // LevelReward.txt holds one reward per line, indexed by level; at 3 stars the whole reward
        // is paid.
        int reward = int.Parse(System.IO.File.ReadAllLines("Assets/Resources/LevelReward.txt")[PlainLevel]);
        Assert.Equal(100 + reward, DataManager.Instance.CashNum);
        // Only the next level, index 13, gets its unlock key.
        Assert.True(PlayerPrefs.HasKey("Unlock13"));
        Assert.False(PlayerPrefs.HasKey("Unlock14"));

        Play.Do("tap GameWin/Paper/HomeBtn");
        Play.Do("wait 3");
        Assert.Equal("MainUI", Application.loadedLevelName);
    }

    [Fact]
    public void AHeartTransplantPlayedWithItsToolsIsWon()
    {
        OrganTests.ToLevel(PlainLevel);
        int cash = DataManager.Instance.CashNum;
        Vector3 place = Play.Object("Organs/Heart").transform.position;
        KnifeWoundMgr wound = Wounds.OpenAndMoveIn();          // scalpel, retractor, camera in
        Play.TakeTool(9);                                 // the laser cuts the failing heart off
        OrganTests.LaserAll(Play.Object("Organs/Heart"));
        Play.TakeTool(1);                                 // the new heart goes in its place
        // OrganTests.At turns the world position into a screen point, so the new heart is dropped
        // where the old one stood; that finishes the key step.
        Play.Do("tap " + OrganTests.At(place));
        Play.Do("wait 1");
        Assert.True(DataManager.Instance.isKeyStepFinish);

        Play.Do("tap CamMovBtn");
        Play.Do("wait 2");
        Assert.False(OperationCamMov.Instance.isIn);
        Play.Do("tap Banner/Frame/CrossBtn");                   // the styptic offer for the bleeding
        Play.TakeTool(6);                                 // the needle closes the wound
        Assert.Equal("zhen(Clone)", SelectTool.Instance.curTool.name);
        // The needle is dragged along the wound until isSutured holds; with the key step done,
        // signing then wins.
        Wounds.SutureAlong(wound);
        Assert.True(wound.isSutured);

        Play.Sign();
        Assert.Contains("panel UIRoot/GameWin", Play.Do("show"));
        // Stars and cash are checked only as rising, since time and bleeding depend on how the
        // tools were played.
        Assert.True(DataManager.Instance.GetLevelStar(PlainLevel) > 0);
        Assert.True(DataManager.Instance.CashNum > cash);
    }
}

// The rules a level rests on: which scene it loads, how health and bleeding count, stars and rewards.
public class OperationRuleTests
{
    [Fact]
    public void ALevelLoadsTheSceneOfItsKindAndTheFinishButtonsLoadTheirs()
    {
        // Indexes 1, 2 and 3 each load a different scene, so the scene follows the level's kind.
        Play.ToLevel(1);
        Assert.Equal("ElevatorScence", Application.loadedLevelName);
        Play.ToLevel(2);
        Assert.Equal("Ambulance", Application.loadedLevelName);
        Play.ToLevel(3);
        Assert.Equal("BattleFieldHospital", Application.loadedLevelName);

        // Retrying from the operation room goes through the CT room first; the next level, No. 11, is in the elevator
        Play.ToLevel(12);
        Assert.Equal("OperationScence", Application.loadedLevelName);
        // The win panel is enabled directly, with no operation played; TryAgain then loads the CT
        // room while curLevelIndex stays 12.
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.GameWin);
        Play.Do("wait 1");
        Play.Do("tap GameWin/Paper/TryAgainBtn");
        Play.Do("wait 3");
        Assert.Equal("CTRoom", Application.loadedLevelName);
        Assert.Equal(12, DataManager.Instance.curLevelIndex);

        Play.ToLevel(12);
        // Unlock13 is written before the win panel opens; OK then moves on to index 13, which
        // loads the elevator scene.
        PlayerPrefs.SetInt("Unlock13", 0);
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.GameWin);
        Play.Do("wait 1");
        Play.Do("tap GameWin/Paper/OkBtn");
        Play.Do("wait 3");
        Assert.Equal("ElevatorScence", Application.loadedLevelName);
        Assert.Equal(13, DataManager.Instance.curLevelIndex);
    }

    [Fact]
    public void InTheFirstLevelsNewBleedingAndHealthLossCountLess()
    {
        // Index 2 is one of the early levels: LoseHealthVal 100 is stored as 70, and a 1000 loss
        // from 4000 removes only 500, leaving 3500.
        Play.ToLevel(2);
        UIPlaying.Instance.LoseHealthVal = 100;    // 30% off on No. 3
        Assert.Equal(70, UIPlaying.Instance.LoseHealthVal);
        UIPlaying.Instance.CurHalth -= 1000;       // half of the loss taken back
        Assert.Equal(3500f, UIPlaying.Instance.CurHalth, 0);

        // Index 12 has no discount: 100 stays 100 and a 1000 loss leaves 3000, while adding 5000
        // clamps at 4000.
        Play.ToLevel(12);
        UIPlaying.Instance.LoseHealthVal = 100;
        Assert.Equal(100, UIPlaying.Instance.LoseHealthVal);
        UIPlaying.Instance.CurHalth -= 1000;
        Assert.Equal(3000f, UIPlaying.Instance.CurHalth, 0);
        UIPlaying.Instance.CurHalth += 5000;       // never above the start
        Assert.Equal(4000f, UIPlaying.Instance.CurHalth, 0);
    }

    [Fact]
    public void AStarForLifeLeftOneForLittleBleedingOneForTimeAndTheRewardIsPaidByStars()
    {
        // The reward is read straight from the resource file's line for index 12.
        int reward = int.Parse(System.IO.File.ReadAllLines("Assets/Resources/LevelReward.txt")[12]);
        Play.ToLevel(12, "CashNum", 0);
        // One over levelBleedingList[12] costs the bleeding star, leaving 2. Cash goes from 0 to
        // reward * 2 / 3 with integer division; a reward of 300 would pay 200.
        UIPlaying.Instance.LoseHealthVal = DataManager.Instance.levelBleedingList[12] + 1;
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.GameWin);
        Play.Do("wait 1");
        Assert.Equal(2, DataManager.Instance.GetLevelStar(12));
        Assert.Equal(reward * 2 / 3, DataManager.Instance.CashNum);

        // a later win with fewer stars keeps the best
        Play.ToLevel(12, "CashNum", 0, "LevelStar12", 3);
        UIPlaying.Instance.LoseHealthVal = DataManager.Instance.levelBleedingList[12] + 1;
        UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.GameWin);
        Play.Do("wait 1");
        // LevelStar12 was seeded at 3, so the 2-star win leaves it at 3.
        Assert.Equal(3, DataManager.Instance.GetLevelStar(12));
    }
}
