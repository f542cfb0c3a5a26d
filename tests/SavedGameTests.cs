/*
 * Checks that a new save starts with 0 cash, full energy and the first-play flag. Cash and energy
 * set in memory come back after the menu is restarted from the same directory.
 */
using UnityEngine;
using Xunit;

public class SavedGameTests
{
    [Fact]
    public void FirstStartGivesTheStartingValuesAndCashAndEnergySurviveARestart()
    {
        string dir = Play.NewData();
        Play.ToMenu(dir);
        Assert.Equal(0, DataManager.Instance.CashNum);
        Assert.Equal(DataManager.MaxEnergyNum, DataManager.Instance.EnergyNum);
        Assert.True(DataManager.Instance.IsFirstPlay);

        DataManager.Instance.CashNum = 1234;
        DataManager.Instance.EnergyNum = 3;

        Play.ToMenu(dir);
        Assert.Equal(1234, DataManager.Instance.CashNum);
        Assert.Equal(3, DataManager.Instance.EnergyNum);
    }
}
