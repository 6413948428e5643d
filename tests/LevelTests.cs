/*
 * Plays FirstLevel through the host's typed commands and checks what the level's scripts do to
 * objects, text, time and printed output. Each test starts fresh through EnterLevel and waits by
 * frames: "wait N" runs N × 50 frames of 0.02 s, and every command adds one closing frame. Nothing
 * here drives the bodies, so tests move them by hand. Timing checks straddle a boundary, with one
 * wait ending just before it and the next just after.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host;

public class LevelTests
{
    /// <summary>
    /// From a fresh start through the menu into FirstLevel, loaded 5 s after the click.
    /// </summary>
    static void EnterLevel()
    {
        // Host.Start with no folder creates a new temporary one, so no save carries over from
        // another test.
        Start();
        Run("click MainMenuPanel/Play", "click LevelSelectionPanel/Level1", "wait 5");
        Assert.Equal("FirstLevel", Application.loadedLevelName);
    }

    static void AssertFacing(string path, float x, float y, float z)
    {
        // q and -q give the same rotation, hence the absolute dot product. Above .999 means
        // cos(θ/2) > .999, so θ/2 < 2.6° and the two facings differ by less than about 5°.
        Quaternion a = Program.Find(path).transform.rotation, b = Quaternion.LookRotation(new Vector3(x, y, z));
        Assert.True(System.Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w) > .999f);
    }

    [Fact]
    public void TimerCountsDownToGameOver()
    {
        EnterLevel();
        // 51 frames of 0.02 s take the 60 down to 59; 59 s more reach 0 and end the game.
        Run("wait 1");
        Assert.Equal("59", Get<Text>("TimeText").text);
        string output = Run("wait 59");
        Assert.Equal("0", Get<Text>("TimeText").text);
        Assert.True(Active("GameOverPanel") && !Active("PlayModePanel") && !Active("LevelCompletePanel"));
        Assert.Contains("Heyzap ad shown", output);
    }

    [Fact]
    public void PauseStopsTimeUntilResumed()
    {
        EnterLevel();
        // The Escape press is read only by the key command's closing frame. Over the 2 s wait the
        // timer keeps 60, since scaled time stands still at timeScale 0.
        string output = Run("key Escape", "wait 2");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Active("PausePanel") && !Active("PlayModePanel"));
        Assert.Contains("Unity ad shown", output);
        Assert.Equal("60", Get<Text>("TimeText").text);
        Run("key Escape");
        Assert.True(Time.timeScale == 1 && Active("PlayModePanel") && !Active("PausePanel"));
        Run("click PlayModePanel/Pause");
        Assert.Equal(0, Time.timeScale);
        Run("click PausePanel/Resume", "wait 1");
        Assert.Equal("59", Get<Text>("TimeText").text);
    }

    [Fact]
    public void RestartReloadsTheLevelAndMenuGoesToLoading()
    {
        EnterLevel();
        // "wait 0" adds one frame but no waiting time.
        Run("wait 1", "click PlayModePanel/Pause", "click PausePanel/Restart", "wait 0");
        Assert.Equal("FirstLevel", Application.loadedLevelName);
        Assert.True(Time.timeScale == 1 && Active("PlayModePanel") && !Active("PausePanel"));
        Assert.Equal("60", Get<Text>("TimeText").text);
        // Menu targets "MainMenu", and the test expects the scene "Loading" afterwards, with the
        // main panel showing.
        Run("click PlayModePanel/Pause", "click PausePanel/Menu");
        Assert.Equal("Loading", Application.loadedLevelName);
        Assert.True(Active("MainMenuPanel"));
    }

    [Fact]
    public void CarInParkingFor150StepsCompletesTheLevel()
    {
        EnterLevel();
        // The car goes into the parking 3 s into the level. It is not complete after 2.9 s there
        // but is after 0.1 s more, near 150 steps of 0.02 s.
        Run("wait 3", "move PoliceCar 20 0 0", "wait 2.9");
        Assert.False(Active("LevelCompletePanel"));
        string output = Run("wait 0.1");
        Assert.True(Active("LevelCompletePanel") && !Active("PlayModePanel"));
        Assert.Contains("Unity ad shown", output);
        Assert.Equal(0, Time.timeScale);
        Assert.True(GameManager.Instance.GetLevel(1));
        // After completion GetLevel(1) is true, and Level2's button is enabled on the selection
        // panel that Next brings up.
        Run("click LevelCompletePanel/Next", "wait 0");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(Active("LevelSelectionPanel"));
        Assert.True(Get<Button>("Level2").enabled);
    }

    [Fact]
    public void AlarmShowsThiefLocatorAndMessage()
    {
        EnterLevel();
        // The alarm falls between 1.8 s and 2.2 s; the message then stays until between 5.0 s and
        // 5.4 s.
        Run("wait 1.8");
        Assert.False(Active("Theaf") || Active("ThiefLocator") || Active("ThiefMessage"));
        Run("wait 0.4");
        Assert.True(Active("Theaf") && Active("ThiefLocator") && Active("ThiefMessage"));
        Run("wait 2.6");
        Assert.True(Active("ThiefMessage"));
        Run("wait 0.4");
        Assert.False(Active("ThiefMessage"));
    }

    [Fact]
    public void ThiefTurnsToEachWaypointAfterPausingAndLoops()
    {
        EnterLevel();
        // Facings are directions from the thief's place: (0,0,20) to WayPoint1 at (10,0,20) is
        // (1,0,0). He still faces a point 0.8 s after reaching it and has turned by 3 s. From
        // WayPoint3 (0,0,30) back to WayPoint1 is (10,0,-10), the (1,0,-1) checked last.
        Run("wait 4");
        AssertFacing("Theaf", 1, 0, 0);
        Run("move Theaf 10 0 20", "wait 0.8");
        AssertFacing("Theaf", 1, 0, 0);
        Run("wait 2.2");
        AssertFacing("Theaf", 0, 0, 1);
        Run("move Theaf 10 0 30", "wait 3");
        AssertFacing("Theaf", -1, 0, 0);
        Run("move Theaf 0 0 30", "wait 3");
        AssertFacing("Theaf", 1, 0, -1);
    }

    [Fact]
    public void LocatorFacesTheThief()
    {
        EnterLevel();
        Run("wait 2.2");
        // From the locator at (0,3,0) to the thief at (0,0,20) is (0,-3,20). Moved to (10,0,20),
        // the thief gives (10,-3,20) after only the move command's closing frame.
        AssertFacing("ThiefLocator", 0, -3, 20);
        Run("move Theaf 10 0 20");
        AssertFacing("ThiefLocator", 10, -3, 20);
    }

    [Fact]
    public void PolicemanNearMakesThiefRunAndTouchingCatchesHim()
    {
        EnterLevel();
        // At (0,0,17) the policeman is 3 from the thief on z, and 2·3 = 6 < 1 + 6, inside the
        // trigger. At (0,0,10), 2·10 = 20 > 7, so he leaves it. At (0,0,20) the two 1-unit solid
        // boxes overlap and the thief is caught.
        Run("wait 2.2", "move Policeman 0 0 17");
        Assert.True(Get<Animator>("Theaf").GetBool("Run"));
        Run("move Policeman 0 0 10");
        Assert.False(Get<Animator>("Theaf").GetBool("Run"));
        Assert.False(Active("ThiefCaught"));
        Run("move Policeman 0 0 20");
        Assert.True(Active("ThiefCaught"));
    }

    [Fact]
    public void ParkingMarkerBlinksRendererAndLightTogether()
    {
        EnterLevel();
        Renderer renderer = Get<Renderer>("ParkingMarker");
        Light light = Get<Light>("ParkingMarker");
        // Counted from the end of EnterLevel, the checks fall either side of the 1 s on and 0.5 s
        // off phases: on at 0.9, off at 1.1, on again at 1.6.
        Run("wait 0.9");
        Assert.True(renderer.enabled && light.enabled);
        Run("wait 0.2");
        Assert.False(renderer.enabled || light.enabled);
        Run("wait 0.5");
        Assert.True(renderer.enabled && light.enabled);
    }
}
