using UnityEngine;
using Xunit;

public class DailyBonusTests
{
    [Fact]
    public void WithoutNetworkTheBonusGreetsAReturningPlayerSaysSoAndGivesNothing()
    {
        Play.ToMenu(Play.ReturningWith("CashNum", 100, "EnergyNum", 5));
        string screen = Play.Do("show");
        Assert.Contains("panel UIRoot/DailyBonus", screen);
        Assert.Contains("DailyBonus/Frame/NoNetwork \"No network: connect to get your daily bonus\"", screen);
        long lastDay = DataManager.Instance.LastGetBonusDay;

        Play.Do("tap DailyBonus/Frame/Day1");    // with network: 200 cash
        Play.Do("wait 1");
        Assert.Equal(100, DataManager.Instance.CashNum);
        Assert.Equal(5, DataManager.Instance.EnergyNum);
        Assert.Equal(0, DataManager.Instance.ContinousDailyBonus);
        Assert.Equal(lastDay, DataManager.Instance.LastGetBonusDay);

        Play.Do("tap DailyBonus/Frame/CrossBtn");
        Assert.DoesNotContain("panel UIRoot/DailyBonus", Play.Do("show"));
        Play.Do("tap DailyBonusBtn");
        Assert.Contains("panel UIRoot/DailyBonus", Play.Do("show"));
    }

    [Fact]
    public void ItOpensByItselfOnlyForAReturningPlayerAndMarksTheDaysClaimedOfTheWeek()
    {
        Play.ToMenu(Play.NewData());
        Assert.DoesNotContain("panel UIRoot/DailyBonus", Play.Do("show"));

        Play.ToMenu(Play.ReturningWith("ContinousDailyBonus", 3, "LastGetBonusDay", DataManager.TimeSec.Today - 1));
        string screen = Play.Do("show");
        for (int day = 1; day <= 7; day++)
        {
            Assert.Contains("DailyBonus/Frame/Day" + day + " sprite=" + (day <= 3 ? "yilingqu" : "weilingqu"), screen);
            Assert.Equal(day <= 3, screen.Contains("DailyBonus/Frame/Day" + day + "/Got sprite=gou"));
        }
        Assert.DoesNotContain("* UIRoot/DailyBonus/Frame/Day", screen);    // no day takes a tap without network
    }
}
