/*
 * Opens the shop for a returning player and checks buying, equipping and the cash check. A saw or
 * drill, once bought, loses its buy button. An equipped tool whose count is zero falls back to its
 * basic tool when the shop opens.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
    // Opens a returning player's shop; the sale that the shop shows once a day counts as seen today.
    static void OpenShop(params object[] saved)
    {
        // The saved name/value pairs are spread first, and the seen-today pair is appended after
        // them.
        Play.ToFreeMenu(Play.ReturningWith([.. saved, "ShowSaleShopDay", DataManager.TimeSec.Today]));
        Play.Do("tap ShopBtn");
        Assert.Contains("panel UIRoot/Shop", Play.Do("show"));
    }

    [Fact]
    public void BuyingAToolTakesItsPriceEquippingItPutsAsideTheBasicOneAndTooLittleCashOpensCash()
    {
        // With 500 cash, the scalpel leaves 200, so its price is 300.
        OpenShop("CashNum", 500);
        Play.Do("tap SupplyBtn");
        Play.Do("tap Cell1/BuyBtn");
        Play.Do("wait 1");
        string screen = Play.Do("show");
        Assert.Contains("Grid/Cell1/Name \"Scalpel\"", screen);
        Assert.Contains("Grid/Cell1/NumBack/Num \"1\"", screen);
        Assert.Contains("Shop/Frame/CashNum \"200\"", screen);
        Assert.Equal(200, DataManager.Instance.CashNum);
        Assert.Equal(1, DataManager.Instance.GetToolNum(DataManager.ShopToolType.Knife));

        // In the bag, equipping the scalpel moves the Basic Scalpel to Cell2 with an Equip button.
        Play.Do("tap BagBtn");
        Play.Do("tap Cell1/BuyBtn");
        screen = Play.Do("show");
        Assert.Contains("Grid/Cell1/BuyBtn/Price \"Equipped\"", screen);
        Assert.Contains("Grid/Cell2/Name \"Basic Scalpel\"", screen);
        Assert.Contains("Grid/Cell2/BuyBtn/Price \"Equip\"", screen);
        Assert.True(DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.Knife));
        Assert.False(DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.LowKnife));

        Play.Do("tap ToolsBtn");
        Play.Do("tap Cell1/BuyBtn");    // the electric saw: 5000
        // 200 is less than 5000, so the Cash panel opens, nothing is charged and no saw is added.
        Assert.Contains("panel UIRoot/Cash", Play.Do("show"));
        Assert.Equal(200, DataManager.Instance.CashNum);
        Assert.Equal(0, DataManager.Instance.GetToolNum(DataManager.ShopToolType.ElecSaw));
    }

    [Fact]
    public void ASawOrDrillIsBoughtOnceForGood()
    {
        // 6000 minus the saw's 5000 leaves the 1000 asserted below.
        OpenShop("CashNum", 6000);
        Play.Do("tap ToolsBtn");
        Play.Do("tap Cell1/BuyBtn");
        Play.Do("tap BagBtn");
        Play.Do("tap ToolsBtn");
        string screen = Play.Do("show");
        Assert.Contains("Grid/Cell1/Name \"Electric Saw\"", screen);
        // Cell1 has no buy button once bought, while Cell2 still shows its price.
        Assert.DoesNotContain("Grid/Cell1/BuyBtn", screen);
        Assert.Contains("Grid/Cell2/BuyBtn/Price \"8000\"", screen);
        Assert.Equal(1000, DataManager.Instance.CashNum);
        Assert.Equal(1, DataManager.Instance.GetToolNum(DataManager.ShopToolType.ElecSaw));
    }

    [Fact]
    public void AnEquippedToolThatRanOutGivesWayToItsBasicOneWhenTheShopOpens()
    {
        // Sets bits 1, 5, 7, 8 and 9: 2 + 32 + 128 + 256 + 512 = 930.
        int scalpelAndBandage = (1 << 1) | (1 << 5) | (1 << 7) | (1 << 8) | (1 << 9);    // and none of them left
        OpenShop("EquippedTool", scalpelAndBandage);
        // No tool counts are saved, so opening the shop swaps each equipped tool for its basic
        // one.
        Assert.False(DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.Knife));
        Assert.True(DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.LowKnife));
        Assert.False(DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.Bandage));
        Assert.True(DataManager.Instance.IsToolEquipped(DataManager.ShopToolType.LowBandage));
    }
}
