/*
 * Puts the sale's StartTime in the past by a chosen number of seconds and checks the countdown,
 * the offered item and the end of the sale. A purchase stays pending until the platform reports
 * success. After that it grants the blood bags and moves the sale to its next offer.
 */
using UnityEngine;
using Xunit;

public class SaleTests
{
    // The sale: six offers of 48 hours from the first start, four of blood bags, then adrenaline, then super styptic.
    const long Offer = DataManager.SingleSaleTime;

    /// <summary>
    /// Writes StartTime as the current local time minus seconds, then loads the free menu from that
    /// save.
    /// </summary>
    static void StartedAgo(long seconds)
    {
        Play.ToFreeMenu(Play.ReturningWith("StartTime", DataManager.TimeSec.LocalTime - seconds));
    }

    [Fact]
    public void TheOfferShowsItsTimeLeftAndBuyingAsksBillingUnpaid()
    {
        // 48 h minus 10 h 0 min 30 s leaves 37:59:30, so only the "37:59:" prefix is checked.
        StartedAgo(10 * 3600 + 30);
        Play.Do("tap SaleBtn");
        string screen = Play.Do("show");
        Assert.Contains("MainTable/SaleBtn/SaleTime \"37:59:", screen);
        Assert.Contains("Sale/Frame/SaleTime \"37:59:", screen);
        Assert.Contains("Sale/Frame/BloodBag sprite=xueBao_01", screen);

        // A tap alone leaves the panel open and grants nothing until the store confirms.
        Play.Do("tap BuyBtn");
        Assert.Contains("panel UIRoot/Sale", Play.Do("show"));
        Assert.Equal(0, DataManager.Instance.GetToolNum(DataManager.ShopToolType.BloodBag));

        // The store confirms the payment: 20 blood bags, and the sale goes on with its next offer.
        Platform.Instance.OnPurchaseSuccess("sale_1");
        Play.Do("wait 1");
        Assert.DoesNotContain("panel UIRoot/Sale", Play.Do("show"));
        Assert.Equal(20, DataManager.Instance.GetToolNum(DataManager.ShopToolType.BloodBag));
        // The end lands five offers from now. Two seconds of slack allow for the wait.
        Assert.InRange(DataManager.Instance.SaleTime - DataManager.TimeSec.LocalTimeSpan, 5 * Offer - 2, 5 * Offer);
    }

    [Fact]
    public void TheLastTwoOffersAreAdrenalineThenSuperStypticAndTheSaleEndsAfterSix()
    {
        // This is 1 h 0 min 30 s into the fifth offer, which leaves 46:59:30.
        StartedAgo(4 * Offer + 3630);
        Play.Do("tap SaleBtn");
        string screen = Play.Do("show");
        Assert.Contains("Sale/Frame/SaleTime \"46:59:", screen);
        Assert.Contains("Sale/Frame/Adrenaline sprite=shenShangXian_01", screen);
        Assert.DoesNotContain("Sale/Frame/BloodBag", screen);

        StartedAgo(5 * Offer + 3630);
        Play.Do("tap SaleBtn");
        screen = Play.Do("show");
        Assert.Contains("Sale/Frame/SaleTime \"46:59:", screen);
        Assert.Contains("Sale/Frame/SuperStypic sprite=zhiXueYao_01", screen);
        Assert.DoesNotContain("Sale/Frame/Adrenaline", screen);

        // One second past all six offers, the button is gone and the sale is marked over.
        StartedAgo(6 * Offer + 1);
        Assert.DoesNotContain("SaleBtn", Play.Do("show"));
        Assert.True(DataManager.Instance.SaleTimeOver);
    }
}
