/*
 * Drives the title's windows by clicks. The make and versions windows close by their quit button
 * and reopen as the same hidden object. The settings window shows the save, writes each change at
 * once to the audio mixer, the save and the camera, and is applied again at the next boot from the
 * same folder.
 */
using Cinemachine;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleWindowTests
{
    [Theory]
    [InlineData("make", "MakeListUI")]
    [InlineData("versions", "VersionsUI")]
    public void AWindowOpensClosesAndOpensAgainAsTheSameWindow(string button, string window)
    {
        Play.Boot();
        Play.Click("UICanvas/GameStart/" + button);
        // Kept so the test can check that quit only deactivates the window and that reopening
        // reuses it.
        var opened = Program.Find("UICanvas/UInode/" + window);

        Play.Click("UICanvas/UInode/" + window + "/quit");
        Assert.False(opened.activeSelf);

        Play.Click("UICanvas/GameStart/" + button);
        Assert.Same(opened, Program.Find("UICanvas/UInode/" + window));
    }

    static float Mixer(string name)
    {
        MusicManager.Instance.audioMixer.GetFloat(name, out var value);
        return value;
    }

    [Fact]
    public void SettingsShowTheSaveChangeItAndAreAppliedAtTheNextBoot()
    {
        var folder = Play.NewSaveFolder();
        Play.Boot(folder);
        Play.Click("UICanvas/GameStart/ContinueGame");
        Engine.Frames(2);
        var window = Program.Find("UICanvas/UInode/GameSetingUI").transform;
        // A fresh save starts with shake on and aim off; the volume sliders go down to -80.
        Assert.True(window.Find("isshakeTog").GetComponent<Toggle>().isOn);
        Assert.False(window.Find("isaimTog").GetComponent<Toggle>().isOn);
        Assert.Equal(-80, window.Find("sounds").GetComponent<Slider>().minValue);

        window.Find("mainMusics").GetComponent<Slider>().value = -10;
        window.Find("BGMusics").GetComponent<Slider>().value = -30.6f;
        window.Find("sounds").GetComponent<Slider>().value = -50;
        window.Find("isshakeTog").GetComponent<Toggle>().isOn = false;
        window.Find("isatklineTog").GetComponent<Toggle>().isOn = false;
        window.Find("isaimTog").GetComponent<Toggle>().isOn = true;
        window.Find("isposs").GetComponent<Toggle>().isOn = true;
        // The slider value -30.6 comes out as -30 in both the mixer and the save.
        Assert.Equal((-10f, -30f, -50f), (Mixer("MainMusicVolume"), Mixer("BGMVolume"), Mixer("SoundVolume")));
        Assert.Equal(-30, (int)Play.Save["bg_music"]);
        Assert.Equal((false, false, true, true), ((bool)Play.Save["shake"], (bool)Play.Save["atk_line"], (bool)Play.Save["isaim"], (bool)Play.Save["ispost"]));
        // Turning shake off disables the camera's impulse listener; the post toggle, saved as
        // ispost, turns on the camera's Volume child.
        Assert.False(Camera.main.GetComponent<CinemachineImpulseListener>().enabled);
        Assert.True(Camera.main.transform.Find("Volume").gameObject.activeSelf);
        // _IsPauseSize is 0 while the window is open and 1 after its quit button.
        Assert.Equal(0, GameManager._IsPauseSize);
        Play.Click("UICanvas/UInode/GameSetingUI/quit");
        Assert.Equal(1, GameManager._IsPauseSize);

        Play.Boot(folder);
        Assert.Equal((-10f, -30f, -50f), (Mixer("MainMusicVolume"), Mixer("BGMVolume"), Mixer("SoundVolume")));
        Play.Click("UICanvas/GameStart/GameSet");
        Engine.Frames(2);
        window = Program.Find("UICanvas/UInode/GameSetingUI").transform;
        // Opened from GameSet after the reboot, the window shows the saved values.
        Assert.Equal(-30, window.Find("BGMusics").GetComponent<Slider>().value);
        Assert.False(window.Find("isshakeTog").GetComponent<Toggle>().isOn);
        Assert.True(window.Find("isposs").GetComponent<Toggle>().isOn);
    }
}
