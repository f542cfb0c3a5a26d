/*
 * Opens the player profile from a save with 100 operations in total and one today, and checks two
 * achievement rows and their progress. The full row can be claimed, but the partial row cannot.
 * Claiming pays cash once, and the claim still holds after the menu is reloaded from the same save
 * directory.
 */
using UnityEngine;
using Xunit;

public class ProfileTests
{
    [Fact]
    public void AchievementsShowTheirProgressAndAFinishedOnePaysItsRewardOnce()
    {
        // 100 operations in all (Chief surgeon, done: 5000 cash), one in the operating room today (In hospital: 1 of 3)
        string dir = Play.ReturningWith("OperationCompleteNum", 100, "TodayHospital", 1, "TodayBattleField", 0);
        Play.ToFreeMenu(dir);
        Play.Do("tap PlayerProfileBtn");
        string screen = Play.Do("show");
        Assert.Contains("Cell1/Description \"Chief surgeon: complete 100 operations in total\"", screen);
        // 100 of 100 gives a slider value of 1.00.
        Assert.Contains("Cell1/Progress sprite=progress slider=1.00", screen);
        Assert.Contains("Cell1/ProgressNum \"100/100\"", screen);
        // Cell1's line starts with "* " and Cell2's line with two spaces, so the prefix tells the
        // claimable button from the other.
        Assert.Contains("* UIRoot/PlayerProfile/Grid/Cell1/RewardBtn sprite=anniu_liang", screen);
        Assert.Contains("Cell1/RewardBtn/RewardNum \"5000\"", screen);
        Assert.Contains("Cell2/Description \"In hospital: complete 3 operations in the operating room today\"", screen);
        // 1 of 3 is 0.333..., which shows as 0.33.
        Assert.Contains("Cell2/Progress sprite=progress slider=0.33", screen);
        Assert.Contains("Cell2/ProgressNum \"1/3\"", screen);
        Assert.Contains("  UIRoot/PlayerProfile/Grid/Cell2/RewardBtn sprite=anniu_hui", screen);

        Play.Do("tap Cell1/RewardBtn");
        // The second tap must add nothing: cash ends at exactly 5000.
        Play.Do("tap Cell1/RewardBtn");
        Assert.Equal(5000, DataManager.Instance.CashNum);
        Assert.Contains("Cell1/RewardBtn/RewardNum \"CLAIMED\"", Play.Do("show"));

        // Reloading the same directory checks that the claimed state was saved, not only held in
        // memory.
        Play.ToFreeMenu(dir);
        Play.Do("tap PlayerProfileBtn");
        screen = Play.Do("show");
        Assert.Contains("RewardNum \"CLAIMED\"", screen);
        Assert.DoesNotContain("RewardBtn sprite=anniu_liang", screen);
        Assert.Equal(5000, DataManager.Instance.CashNum);
    }
}
