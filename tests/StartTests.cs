/*
 * Starts the game from a new save and samples the loading slider twice to check its fill rate and
 * percent label, then checks the menu and the tutorial welcome. A second test loads a returning
 * save and checks the cash, energy and refill timer, the sale countdown and the medal for the
 * player's stars.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Pulls the slider value out of the show text. InvariantCulture keeps "." as the decimal point
    /// in any locale.
    /// </summary>
    static float Fill(string screen)
    {
        return float.Parse(Regex.Match(screen, @"FirstLoading/Slider sprite=\S+ slider=([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
    }

    [Fact]
    public void TheLoadingScreenFillsThenANewPlayerGetsTheMenuUnderTheTutorialsWelcome()
    {
        Game.Start(Play.NewData());
        string screen = Play.Do("show");
        Assert.Contains("panel UIRoot/FirstLoading", screen);
        float first = Fill(screen);

        Play.Do("wait 2");
        screen = Play.Do("show");
        float later = Fill(screen);
        // 2 s of a 5 s fill is 0.40, with 0.02 of slack either way.
        Assert.InRange(later - first, 0.38f, 0.42f);    // the bar fills in 5 seconds
        // The label is the rounded percent, for example 0.6 gives "[b]60%".
        Assert.Contains("Slider/Percent \"[b]" + Math.Round(later * 100) + "%\"", screen);

        // Five more seconds pass the end of the fill, so MainUI is loaded.
        Play.Do("wait 5");
        screen = Play.Do("show");
        Assert.Equal("MainUI", Application.loadedLevelName);
        Assert.Contains("MainTable/CashBtn/CashNum \"0\"", screen);
        Assert.Contains("MainTable/EnergyBtn/EnergyNum \"8/8\"", screen);
        Assert.DoesNotContain("EnergyTime", screen);    // full: no refill timer
        Assert.DoesNotContain("Medal", screen);         // no stars yet
        Assert.Contains("panel UIRoot/Tutorial (depth 100)", screen);
        Assert.Contains("Tutorial/TextBack/Text \"Good day doctor, there are many patients need help everyday!", screen);
    }

    [Fact]
    public void AReturningPlayerSeesCashEnergyAndItsRefillTimeTheSaleTimeAndTheMedalOfHisStars()
    {
        long now = DataManager.TimeSec.LocalTime;
        // The values are name/value pairs: 5 energy, a refill 95 s ago, and a sale started 1 h 0
        // min 30 s ago.
        object[] saved = { "CashNum", 1234, "EnergyNum", 5, "LastGiveEnergyTime", now - 95, "StartTime", now - 3630 };
        // 16 levels at 3 stars each gives 48 stars.
        for (int level = 0; level < 16; level++)    // 48 stars: the second medal
            saved = [.. saved, "LevelStar" + level, 3];
        Play.ToMenu(Play.ReturningWith(saved));

        string screen = Play.Do("show");
        Assert.Contains("MainTable/CashBtn/CashNum \"1234\"", screen);
        Assert.Contains("MainTable/EnergyBtn/EnergyNum \"5/8\"", screen);
        // 600 s minus 95 s leaves 505 s, which is 08:25, so the "08:2" prefix is checked.
        Assert.Contains("MainTable/EnergyBtn/EnergyTime \"08:2", screen);     // 10 minutes a drop, 95 s gone
        Assert.Contains("MainTable/SaleBtn/SaleTime \"46:59:", screen);       // 48 hours an offer, 1 h 0 min 30 s gone
        Assert.Contains("MainTable/PlayerProfileBtn/Medal sprite=Medal2", screen);
        Assert.DoesNotContain("panel UIRoot/Tutorial", screen);
    }
}
