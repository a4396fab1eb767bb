/*
 * Tests of the game's start: that opening the map uploads the save to the server and applies
 * defaults when the Conditions string is empty, and that mute settings survive a restart and can
 * be changed from the map's settings and from the in-level pause panel.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashLeadsToConnectAndStartOpensTheMap()
    {
        using var s = MapTests.Map(25, 3, new[] { 3, 1 }, ""); // an empty Conditions string reads as none
        Assert.Contains("\"Gems\":25", s.Server.Players.Values.Single().UserData);
        // With the empty Conditions string, Conditions[0] reads 0 and Conditions[6] reads 1.
        Assert.Equal((0, 1), (GlobalScript.Instance.Conditions[0], GlobalScript.Instance.Conditions[6]));
        // The stars counter shows 3 + 1 = 4.
        Assert.Equal(("4", "25"), (s.Find<TextMeshProUGUI>("Canvas/Stars").text, s.Find<TextMeshProUGUI>("Canvas/Gems").text));
    }

    [Fact]
    public void MutedSoundAndMusicStayMutedAfterARestart()
    {
        using var s = new Session();
        s.Do("click Canvas/Settings");
        Assert.Equal("show", s.Find<Animator>("Canvas/SoundSettings").State());
        s.Do("click SoundSettings/Sound");
        s.Do("click SoundSettings/Music");
        s.Do("click Canvas/Settings");
        Assert.Equal("hide", s.Find<Animator>("Canvas/SoundSettings").State());
        using var again = s.Restart();
        // The restarted install reads both mute flags back, and the map's ambient audio starts
        // muted.
        Assert.True(again.Find("SoundSettings/MuteSound").activeSelf && again.Find("SoundSettings/MuteMusic").activeSelf);
        Assert.True(again.Find<AudioSource>("SoundManager/MAPENV").mute);
        again.Do("click Canvas/Play");
        // No one-shot sound plays while sound stays muted.
        Assert.Null(again.Find<AudioSource>("SoundManager").lastOneShot);
        Assert.True(again.Find("SoundSettings/MuteSound").activeSelf);
        again.Do("click Canvas/Settings");
        again.Do("click SoundSettings/Music");
        Assert.False(again.Find<AudioSource>("SoundManager/WAVESANDBIRDS").mute);
        again.Do("click Level1");
        again.Do("click Canvas/Pause");
        again.Do("click PanelPause/Music");
        Assert.Contains("scene Map", again.Do("click PanelPause/Map"));
        // Music turned back on from the map settings and then muted again from the level's pause
        // panel is muted on the map too.
        Assert.True(again.Find("SoundSettings/MuteMusic").activeSelf && again.Find<AudioSource>("SoundManager/WAVESANDBIRDS").mute);
    }
}
