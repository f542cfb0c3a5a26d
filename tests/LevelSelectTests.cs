using UnityEngine;
using Xunit;

public class LevelSelectTests
{
    // Stars won: one on the last tutorial level, two on No. 1. No. 1 and No. 2 are open (each after the level
    // before it was won; 0 and 1 stars asked), No. 3 waits for No. 2 to be won, the bonus level No. 4 asks 4 stars.
    static void AtLevels(string key = "CashNum", int value = 0)
    {
        // One star plus two stars makes the 3 stars shown in total.
        Play.ToFreeMenu(Play.ReturningWith("LevelStar-2", 1, "LevelStar0", 2, key, value));
        Play.Do("tap LevelBtn");
    }

    [Fact]
    public void LevelsShowTheirStarsAndLocksAndAnOpenOneSpendsAnEnergyAndLoadsItsScene()
    {
        AtLevels();
        string screen = Play.Do("show");
        Assert.Contains("LevelSelect/TotalStarNum \":3\"", screen);
        Assert.Contains("Page1/Level0/Star2 sprite=star", screen);
        // No. 1 has two stars, so no third star is drawn.
        Assert.DoesNotContain("Page1/Level0/Star3", screen);
        Assert.DoesNotContain("Page1/Level0/Lock", screen);
        Assert.DoesNotContain("Page1/Level1/Lock", screen);
        Assert.Contains("Page1/Level2/Lock/StarNum \"3\"", screen);
        Assert.Contains("Page1/Level3/Lock/StarNum \"4\"", screen);

        // No. 2 is an elevator operation
        Play.Do("tap Page1/Level1");
        // One energy is spent from the full store, leaving 7.
        Assert.Equal(7, DataManager.Instance.EnergyNum);
        Assert.Equal(6, UIManager.Instance.loadLevel);
        Play.Do("wait 2");
        Assert.Equal("ElevatorScence", Application.loadedLevelName);
    }

    [Fact]
    public void WithoutEnergyOrWithAnEquippedToolUsedUpALevelOpensEnergyOrWarningAndSpendsNothing()
    {
        AtLevels("EnergyNum", 0);
        Play.Do("tap Page1/Level0");
        Assert.Contains("panel UIRoot/Energy", Play.Do("show"));
        Assert.Equal(0, DataManager.Instance.EnergyNum);
        // Without energy the scene stays the menu and nothing is spent.
        Assert.Equal("MainUI", Application.loadedLevelName);

        // only the scalpel is equipped, and none is left
        AtLevels("EquippedTool", 1 << (int)DataManager.ShopToolType.Knife);
        Play.Do("tap Page1/Level0");
        Assert.Contains("panel UIRoot/Warning", Play.Do("show"));
        Assert.Equal(DataManager.MaxEnergyNum, DataManager.Instance.EnergyNum);
        Assert.Equal("MainUI", Application.loadedLevelName);
    }

    [Fact]
    public void UnlockingALevelForCashCostsFiveHundredAndTwoHundredForEachStarMissing()
    {
        AtLevels("CashNum", 800);
        Play.Do("tap Page1/Level3");
        // No. 4 asks 4 stars and 3 are held: 500 + 200 × 1 = 700.
        Assert.Contains("spend [00ff00]700[-] to unlock", Play.Do("show"));
        Play.Do("tap Notice/Frame/YesBtn");
        // 800 - 700 = 100.
        Assert.Equal(100, DataManager.Instance.CashNum);
        string screen = Play.Do("show");
        Assert.DoesNotContain("panel UIRoot/Notice", screen);
        Assert.DoesNotContain("Page1/Level3/Lock", screen);
        Assert.True(PlayerPrefs.HasKey("Unlock3"));

        // No. 3 asks the 3 stars there are, but waits for No. 2; 100 is too little: the cash store opens
        Play.Do("tap Page1/Level2");
        // No. 3 asks the 3 stars held, so the price is the bare 500, which is more than the 100
        // left.
        Assert.Contains("spend [00ff00]500[-] to unlock", Play.Do("show"));
        Play.Do("tap Notice/Frame/YesBtn");
        screen = Play.Do("show");
        Assert.Contains("panel UIRoot/Cash", screen);
        Assert.Contains("Page1/Level2/Lock", screen);
        Assert.Equal(100, DataManager.Instance.CashNum);
    }

    [Fact]
    public void ADragThatTurnsThePageClicksNoLevelItStartsOn()
    {
        AtLevels();
        // A drag that starts on a level turns the page and must not click that level.
        Play.Do("drag Page1/Level3 20,400");
        Assert.DoesNotContain("panel UIRoot/Notice", Play.Do("show"));
        Play.Do("drag Page1/Level0 20,400");
        Play.Do("wait 2");
        Assert.Equal("MainUI", Application.loadedLevelName);
        // The drag from No. 1 loaded nothing and spent no energy.
        Assert.Equal(DataManager.MaxEnergyNum, DataManager.Instance.EnergyNum);
        Assert.Contains("Page1/Level0/IndexLabel \"No. 4\"", Play.Do("show"));    // the next page
    }
}
