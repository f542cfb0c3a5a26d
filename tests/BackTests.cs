/*
 * Walks through the back command. Each back closes only the topmost panel, so Credits goes before
 * Setting. On the bare menu, back opens the Exit panel, where No closes it without quitting and
 * Yes sets Driver.QuitRequested.
 */
using UnityEngine;
using Xunit;

public class BackTests
{
    [Fact]
    public void BackClosesTheTopPanelAndOnTheMainMenuAsksWhetherToQuit()
    {
        Play.ToFreeMenu(Play.ReturningWith());
        Play.Do("tap SettingBtn");
        Play.Do("tap CreditsBtn");
        Play.Do("back");
        string screen = Play.Do("show");
        Assert.DoesNotContain("panel UIRoot/Credits", screen);
        Assert.Contains("panel UIRoot/Setting", screen);
        Play.Do("back");
        Assert.DoesNotContain("panel UIRoot/Setting", Play.Do("show"));

        Play.Do("back");
        Assert.Contains("panel UIRoot/Exit", Play.Do("show"));
        Play.Do("tap NoBtn");
        Assert.DoesNotContain("panel UIRoot/Exit", Play.Do("show"));
        Assert.False(Driver.QuitRequested);

        // Back again reopens Exit, this time to take the Yes path.
        Play.Do("back");
        Play.Do("tap YesBtn");
        Assert.True(Driver.QuitRequested);
    }
}
