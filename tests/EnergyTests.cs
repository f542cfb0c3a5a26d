/*
 * Tests energy, which is bought with cash from the Energy panel (with no video option) and
 * refilled over time from LastGiveEnergyTime, one drop per 600 seconds up to 8.
 */
using UnityEngine;
using Xunit;

public class EnergyTests
{
    [Fact]
    public void EnergyIsBoughtForCashTooLittleCashOpensCashAndNoVideoIsOffered()
    {
        Play.ToFreeMenu(Play.ReturningWith("CashNum", 2500, "EnergyNum", 2));
        Play.Do("tap EnergyBtn");
        string screen = Play.Do("show");
        Assert.Contains("panel UIRoot/Energy", screen);
        Assert.DoesNotContain("VideoBtn", screen);
        Assert.DoesNotContain("EnergyAdsBtn", screen);

        Play.Do("tap ValBtn1");    // 3 drops for 2000
        Play.Do("wait 1");
        screen = Play.Do("show");
        Assert.Equal(500, DataManager.Instance.CashNum);
        Assert.Equal(5, DataManager.Instance.EnergyNum);
        Assert.Contains("MainTable/CashBtn/CashNum \"500\"", screen);
        Assert.Contains("MainTable/EnergyBtn/EnergyNum \"5/8\"", screen);

        // Second tap: 500 is short of 2000, so the Cash panel opens and neither value changes.
        Play.Do("tap ValBtn1");
        Assert.Contains("panel UIRoot/Cash", Play.Do("show"));
        Assert.Equal(500, DataManager.Instance.CashNum);
        Assert.Equal(5, DataManager.Instance.EnergyNum);
    }

    [Fact]
    public void EnergyComesBackOneDropEachTenMinutesUpToEight()
    {
        long now = DataManager.TimeSec.LocalTime;
        // 1225 s since the last drop: two full 600 s drops take energy from 5 to 7, with 25 s left
        // over.
        Play.ToMenu(Play.ReturningWith("EnergyNum", 5, "LastGiveEnergyTime", now - 1225));
        string screen = Play.Do("show");
        Assert.Equal(7, DataManager.Instance.EnergyNum);
        Assert.Equal(now - 25, DataManager.Instance.LastGiveEnergyTime);    // the 25 s toward the next drop are kept
        Assert.Contains("MainTable/EnergyBtn/EnergyNum \"7/8\"", screen);
        // Next drop in 600 - 25 = 575 s, which is 09:35; only "09:3" is matched, so seconds spent
        // by the test do not break it.
        Assert.Contains("MainTable/EnergyBtn/EnergyTime \"09:3", screen);

        Play.ToMenu(Play.ReturningWith("EnergyNum", 3, "LastGiveEnergyTime", now - 100000));
        Assert.Equal(8, DataManager.Instance.EnergyNum);
        // From 3, the long gap would give far more than 5 drops, but energy stops at 8 and the
        // timer is reset to about now.
        Assert.InRange(DataManager.Instance.LastGiveEnergyTime, now, now + 5);    // while full the count does not run
        Assert.DoesNotContain("EnergyTime", Play.Do("show"));

        Play.ToMenu(Play.ReturningWith("EnergyNum", 10, "LastGiveEnergyTime", now - 100000));
        Assert.Equal(10, DataManager.Instance.EnergyNum);    // bought drops above 8 stay
        Assert.DoesNotContain("EnergyTime", Play.Do("show"));
    }
}
