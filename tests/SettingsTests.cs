/*
 * Mutes music and sound through the settings sliders and checks the AudioSource components. It
 * checks that mute and volume survive a reload from the same save, and that the credits panel
 * closes back to settings.
 */
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Looks up a child of the AudioManager by path and returns its AudioSource.
    /// </summary>
    static AudioSource Source(string path)
    {
        return AudioManager.Instance.transform.Find(path).GetComponent<AudioSource>();
    }

    [Fact]
    public void MusicAndSoundGoOffAndOnAndStaySoAfterARestartAndCreditsOpenAndClose()
    {
        string dir = Play.ReturningWith();
        Play.ToFreeMenu(dir);
        Play.Do("tap SettingBtn");
        // Dragging a slider onto its own Mute child sets it to 0 and mutes that channel.
        Play.Do("drag MusicSlider MusicSlider/Mute");
        Play.Do("drag SoundSlider SoundSlider/Mute");
        Assert.True(Source("Music(Clone)/M_MainTable").mute);
        Assert.True(Source("Sound(Clone)/S_Button").mute);

        Play.ToFreeMenu(dir);
        Assert.True(Source("Music(Clone)/M_MainTable").mute);
        Assert.True(Source("Sound(Clone)/S_Button").mute);
        Play.Do("tap SettingBtn");
        string screen = Play.Do("show");
        // After the reload, the sliders show 0.00 and the mute sprite, so the UI state is rebuilt
        // from the save.
        Assert.Contains("Setting/Frame/MusicSlider sprite=slider_bg slider=0.00", screen);
        Assert.Contains("Setting/Frame/MusicSlider/Mute sprite=mute", screen);
        Assert.Contains("Setting/Frame/SoundSlider sprite=slider_bg slider=0.00", screen);
        Assert.Contains("Setting/Frame/SoundSlider/Mute sprite=mute", screen);

        // A tap on a muted slider leaves it at 0.50 and clears the mute.
        Play.Do("tap MusicSlider");
        Play.Do("tap SoundSlider");
        screen = Play.Do("show");
        Assert.Contains("Setting/Frame/MusicSlider sprite=slider_bg slider=0.50", screen);
        Assert.DoesNotContain("Mute sprite=mute", screen);
        Assert.False(Source("Music(Clone)/M_MainTable").mute);
        // Compared to two decimal places because the volume is a float.
        Assert.Equal(0.5f, Source("Sound(Clone)/S_Button").volume, 2);
        Play.ToFreeMenu(dir);
        Assert.Equal(0.5f, Source("Music(Clone)/M_MainTable").volume, 2);
        Assert.False(Source("Sound(Clone)/S_Button").mute);

        Play.Do("tap SettingBtn");
        Play.Do("tap CreditsBtn");
        Assert.Contains("panel UIRoot/Credits", Play.Do("show"));
        // Closing the credits leaves the Setting panel open beneath it.
        Play.Do("tap Credits/Frame/CrossBtn");
        screen = Play.Do("show");
        Assert.DoesNotContain("panel UIRoot/Credits", screen);
        Assert.Contains("panel UIRoot/Setting", screen);
    }
}
