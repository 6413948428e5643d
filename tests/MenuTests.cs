/*
 * xUnit tests that drive the menu scene through the Host helpers and check the results. Start
 * launches the scene and returns the save directory, and Start(dir) relaunches it on an existing
 * one. Run plays scripted clicks, key presses and waits, and returns the text they print. Active
 * and Get inspect scene objects. The tests cover the save files, panel navigation, locked levels,
 * the loading screen, the hidden unlock and the sound switch.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host;

public class MenuTests
{
    /// <summary>
    /// Serialized over SoundSystem.dat to give the save reader an object of a type it does not
    /// expect.
    /// </summary>
    [Serializable]
    class Other
    {
        public bool[] Level = new bool[10];
    }

    [Fact]
    public void FirstStartMakesSaveFilesAndShowsMainMenu()
    {
        string dir = Start();
        Assert.True(File.Exists(dir + "/UnlockLevelFile.dat") && File.Exists(dir + "/SoundSystem.dat"));
        // On a fresh save only index 0 is unlocked, so Level1 is the one playable level.
        Assert.Equal(new[] { true, false, false, false, false, false, false, false, false, false }, Enumerable.Range(0, 10).Select(GameManager.Instance.GetLevel));
        // A false sound flag matches an unpaused AudioListener, so false here means the sound is
        // on.
        Assert.False(GameManager.Instance.GetSound());
        Assert.False(AudioListener.pause);
        Assert.True(Active("MainMenuPanel"));
        Assert.False(Active("LevelSelectionPanel") || Active("ExitPanel") || Active("LoadingPanel"));
    }

    [Fact]
    public void SaveFileRejectsOtherTypesAndIndexesOutsideTheTenLevels()
    {
        string dir = Start();
        // Valid indexes are 0 to 9, so both -1 and 10 fall outside the stored array.
        Assert.Throws<IndexOutOfRangeException>(() => GameManager.Instance.GetLevel(-1));
        Assert.Throws<IndexOutOfRangeException>(() => GameManager.Instance.UnlockLevel(10, true));
        using (FileStream file = File.Create(dir + "/SoundSystem.dat"))
        {
            new BinaryFormatter().Serialize(file, new Other());
        }
        // After the overwrite, reading the sound flag must fail with SerializationException rather
        // than return a value.
        Assert.Throws<SerializationException>(() => GameManager.Instance.GetSound());
    }

    [Fact]
    public void MenuStepsBetweenPanelsAndQuits()
    {
        Start();
        Run("click MainMenuPanel/Play");
        Assert.True(Active("LevelSelectionPanel") && !Active("MainMenuPanel"));
        Run("key Escape");
        Assert.True(Active("MainMenuPanel") && !Active("LevelSelectionPanel"));
        Run("key Escape");
        Assert.True(Active("ExitPanel") && !Active("MainMenuPanel"));
        // Escape on ExitPanel returns to the main menu, and each Back or No click undoes the
        // previous step.
        Run("key Escape", "click MainMenuPanel/Play", "click LevelSelectionPanel/Back", "click MainMenuPanel/Exit", "click ExitPanel/No");
        Assert.True(Active("MainMenuPanel") && !Active("ExitPanel") && !Active("LevelSelectionPanel"));
        string output = Run("click MainMenuPanel/RateUs", "click MainMenuPanel/MoreGames", "click MainMenuPanel/Exit", "click ExitPanel/Yes");
        Assert.Contains("Opening https://play.google.com/store/apps/details?id=com.example.gametwo", output);
        Assert.Contains("Opening https://play.google.com/store/apps/details?id=com.example.gameone", output);
        Assert.True(Engine.quit);
    }

    [Fact]
    public void LockedLevelsShowTheLockAndDoNothing()
    {
        Start();
        Run("click MainMenuPanel/Play");
        // An unlocked button keeps its own sprite and stays enabled, while a locked one shows Lock
        // and is disabled.
        Assert.Equal("Level1", Get<Image>("Level1").sprite.name);
        Assert.True(Get<Button>("Level1").enabled);
        Assert.Equal("Lock", Get<Image>("Level2").sprite.name);
        Assert.False(Get<Button>("Level2").enabled);
        Assert.Contains("Can't click", Run("click LevelSelectionPanel/Level2"));
        Assert.False(Active("LoadingPanel"));
    }

    [Fact]
    public void LoadingShowsProgressAndAdThenLoadsOnTapOrAfterFiveSeconds()
    {
        Start();
        Run("click MainMenuPanel/Play", "click LevelSelectionPanel/Level1");
        Assert.True(Active("LoadingPanel") && !Active("LevelSelectionPanel"));
        // Within the first second the progress text reaches 100% but no ad is shown yet.
        Assert.DoesNotContain("interstitial shown", Run("wait 1"));
        Assert.Equal("Loading 100%", Get<Text>("LoadingText").text);
        Assert.Contains("interstitial shown", Run("wait 1"));
        // The level does not load when the ad appears; it waits for the tap.
        Assert.Equal("Loading", Application.loadedLevelName);
        Run("click ad");
        Assert.Equal("FirstLevel", Application.loadedLevelName);

        Start();
        // Without a tap, 4.9 seconds is not enough, and the extra 0.1 reaches the five-second
        // limit.
        Run("click MainMenuPanel/Play", "click LevelSelectionPanel/Level1", "wait 4.9");
        Assert.Equal("Loading", Application.loadedLevelName);
        Run("wait 0.1");
        Assert.Equal("FirstLevel", Application.loadedLevelName);
    }

    [Fact]
    public void FifthTapOnUnlockOpensEveryLevel()
    {
        string dir = Start();
        // Four taps change nothing, as index 1 stays locked until the fifth tap.
        Run("click MainMenuPanel/Unlock", "click MainMenuPanel/Unlock", "click MainMenuPanel/Unlock", "click MainMenuPanel/Unlock");
        Assert.False(GameManager.Instance.GetLevel(1));
        Run("click MainMenuPanel/Unlock");
        Assert.All(Enumerable.Range(0, 10), i => Assert.True(GameManager.Instance.GetLevel(i)));
        // Relaunching on the same directory shows that the unlock was saved to disk.
        Start(dir);
        Run("click MainMenuPanel/Play");
        Assert.Equal("Level10", Get<Image>("Level10").sprite.name);
        Assert.True(Get<Button>("Level10").enabled);
    }

    [Fact]
    public void SoundSwitchPausesAudioSwapsSpriteAndIsKept()
    {
        string dir = Start();
        Assert.Equal("SoundOn", Get<Image>("Sound").sprite.name);
        Run("click MainMenuPanel/Sound");
        Assert.True(AudioListener.pause);
        Assert.Equal("SoundOff", Get<Image>("Sound").sprite.name);
        // A relaunch restores both the paused audio and the SoundOff sprite from the saved flag.
        Start(dir);
        Assert.True(AudioListener.pause);
        Assert.Equal("SoundOff", Get<Image>("Sound").sprite.name);
        Run("click MainMenuPanel/Sound");
        Assert.False(AudioListener.pause);
        Assert.False(GameManager.Instance.GetSound());
    }
}
