/*
 * Tests the seven-day daily bonus from saved state. ContinousDailyBonus is the count of days
 * claimed in a row, and LastGetBonusDay is the day of the last claim, compared against
 * DataManager.TimeSec.Today. Each test seeds both with Play.ReturningWith, opens the menu and
 * reads the day markers from the "show" dump before and after a tap.
 */
using UnityEngine;
using Xunit;

public class DailyBonusTests
{
    [Fact]
    public void TodaysDayPaysItsRewardOnceAndTheNextDayOpensTheDayAfter()
    {
        Play.ToMenu(Play.ReturningWith("CashNum", 100, "EnergyNum", 5));
        string screen = Play.Do("show");
        Assert.Contains("* UIRoot/DailyBonus/Frame/Day1 sprite=dangtianlingqu", screen);
        Assert.Contains("UIRoot/DailyBonus/Frame/Day2 sprite=weilingqu", screen);

        Play.Do("tap DailyBonus/Frame/Day1");
        // Tapped twice on purpose: cash goes from 100 to 300 only once, so a repeat tap on a
        // claimed day pays nothing.
        Play.Do("tap DailyBonus/Frame/Day1");
        Play.Do("wait 1");
        Assert.Equal(300, DataManager.Instance.CashNum);
        Assert.Equal(1, DataManager.Instance.ContinousDailyBonus);
        Assert.Equal(DataManager.TimeSec.Today, DataManager.Instance.LastGetBonusDay);
        screen = Play.Do("show");
        Assert.Contains("UIRoot/DailyBonus/Frame/Day1/Got sprite=gou", screen);
        Assert.DoesNotContain("* UIRoot/DailyBonus/Frame/Day", screen);

        // Back the next day: the bonus greets him again with day 2 open; day 3 gives three scalpels, day 4 energy.
        Play.ToMenu(Play.ReturningWith("CashNum", 300, "EnergyNum", 5, "ContinousDailyBonus", 2, "LastGetBonusDay", DataManager.TimeSec.Today - 1));
        // With two days claimed and the last one yesterday, the marked day is Day3.
        Assert.Contains("* UIRoot/DailyBonus/Frame/Day3 sprite=dangtianlingqu", Play.Do("show"));
        int knives = DataManager.Instance.GetToolNum(DataManager.ShopToolType.Knife);
        Play.Do("tap DailyBonus/Frame/Day3");
        Assert.Equal(knives + 3, DataManager.Instance.GetToolNum(DataManager.ShopToolType.Knife));
        // Day 3 pays in scalpels only, so cash and energy keep their seeded values.
        Assert.Equal(300, DataManager.Instance.CashNum);
        Assert.Equal(5, DataManager.Instance.EnergyNum);
    }

    [Fact]
    public void AfterTheSeventhDayTheWeekStartsAgain()
    {
        Play.ToMenu(Play.ReturningWith("ContinousDailyBonus", 7, "LastGetBonusDay", DataManager.TimeSec.Today - 1));
        string screen = Play.Do("show");
        // Just opening the menu turns a finished week of 7 back to 0, before anything is tapped.
        Assert.Equal(0, DataManager.Instance.ContinousDailyBonus);
        Assert.Contains("* UIRoot/DailyBonus/Frame/Day1 sprite=dangtianlingqu", screen);
        Assert.Contains("UIRoot/DailyBonus/Frame/Day7 sprite=weilingqu", screen);
    }

    [Fact]
    public void WithoutNetworkTheBonusGreetsAReturningPlayerSaysSoAndGivesNothing()
    {
        Game.Start(Play.ReturningWith("CashNum", 100, "EnergyNum", 5));
        // Cut right after Game.Start, so everything in the following seven-second wait runs
        // without network.
        Driver.NetworkAccess = false;
        Play.Do("wait 7");
        string screen = Play.Do("show");
        Assert.Contains("DailyBonus/Frame/NoNetwork \"No network: connect to get your daily bonus\"", screen);
        Assert.DoesNotContain("* UIRoot/DailyBonus/Frame/Day", screen);
        long lastDay = DataManager.Instance.LastGetBonusDay;

        // Even a tap on Day1 now leaves cash, streak and last claim day unchanged.
        Play.Do("tap DailyBonus/Frame/Day1");
        Play.Do("wait 1");
        Assert.Equal(100, DataManager.Instance.CashNum);
        Assert.Equal(0, DataManager.Instance.ContinousDailyBonus);
        Assert.Equal(lastDay, DataManager.Instance.LastGetBonusDay);
    }

    [Fact]
    public void ItOpensByItselfOnlyForAReturningPlayerWhoHasNotClaimedToday()
    {
        Play.ToMenu(Play.NewData());
        Assert.DoesNotContain("panel UIRoot/DailyBonus", Play.Do("show"));

        // Streak of 3 already claimed today: no panel opens by itself, but DailyBonusBtn still
        // opens it.
        Play.ToMenu(Play.ReturningWith("IsFirstBackMainTable", 0, "ContinousDailyBonus", 3, "LastGetBonusDay", DataManager.TimeSec.Today));
        Assert.DoesNotContain("panel UIRoot/DailyBonus", Play.Do("show"));
        Play.Do("tap DailyBonusBtn");
        string screen = Play.Do("show");
        // Days 1 to 3 carry the tick and days 4 to 7 do not, matching the streak of 3.
        for (int day = 1; day <= 7; day++)
            Assert.Equal(day <= 3, screen.Contains("DailyBonus/Frame/Day" + day + "/Got sprite=gou"));
        Assert.DoesNotContain("* UIRoot/DailyBonus/Frame/Day", screen);
    }
}
