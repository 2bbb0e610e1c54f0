/*
 * Checks the start menu a new player sees, the sound switch that persists across restarts, and the
 * energy that starting a round spends; each test runs on the fresh game that GameTest builds.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    private static bool music()
    {
        return GameObject.Find("menu").GetComponent<AudioSource>().isPlaying;
    }

    [Fact]
    public void firstLaunchShowsANewPlayersMenu()
    {
        Assert.Equal(("0", "LV1", "0/1", "5/5", "Rookie"), (text("coins"), text("level"), text("levelText"), text("energy"), text("character")));
        Assert.False(shown("energyTime"));
        Assert.True(music());
        Assert.Contains("main_player_normal(Clone) #normal", Game.show());
    }

    [Fact]
    public void soundSwitchTurnsTheMusicOffAndTheChoiceHoldsAfterARestart()
    {
        click("sound");
        Assert.False(music());
        Game.start(data);
        Assert.False(music());
        Assert.Equal("Pic/OFF", image("sound"));
        click("sound");
        Assert.True(music());
    }

    [Fact]
    public void playSpendsEnergyAndWithNoneLeftOpensTheEnergyOverlay()
    {
        click("play");
        Assert.Equal("mainScence", scenes());
        Game.start(data);
        Assert.Equal("4/5", text("energy"));
        // Just after a round starts, the refill countdown reads 04 or 05 minutes, then seconds,
        // then +1.
        Assert.Matches(@"^0[45]:[0-5]\d\+1$", text("energyTime"));
        for (int i = 0; i < 4; i++)
        {
            click("play");
            Game.start(data);
        }
        Assert.Equal("0/5", text("energy"));
        click("play");
        // Loaded scenes are joined in order, so the energy overlay opens on top of the menu and no
        // round starts.
        Assert.Equal("startScence,EnergyScence", scenes());
    }
}
