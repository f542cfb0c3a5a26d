/*
 * Checks that tapping a pack only hands off to the store: cash stays at 100 and the Cash panel
 * stays open until Platform.Instance.OnPurchaseSuccess reports the product, which credits the pack
 * and updates the menu's cash label.
 */
using UnityEngine;
using Xunit;

public class CashTests
{
    [Fact]
    public void APackAsksBillingWhichLeavesCashAloneAndTheStoresAnswerGivesThePacksCash()
    {
        Play.ToFreeMenu(Play.ReturningWith("CashNum", 100));
        Play.Do("tap CashBtn");
        Play.Do("tap Cash/Frame/Val2");
        Play.Do("wait 1");
        Assert.Contains("panel UIRoot/Cash", Play.Do("show"));
        Assert.Equal(100, DataManager.Instance.CashNum);

        Platform.Instance.OnPurchaseSuccess("coin_2");
        Play.Do("wait 1");
        // 100 seeded plus the 13000 this pack gives.
        Assert.Equal(13100, DataManager.Instance.CashNum);
        Assert.Contains("MainTable/CashBtn/CashNum \"13100\"", Play.Do("show"));

        Play.Do("tap Cash/Frame/CrossBtn");
        Assert.DoesNotContain("panel UIRoot/Cash", Play.Do("show"));
    }
}
