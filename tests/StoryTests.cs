/*
 * Drives the game's story flow through the Play harness. Each test loads a scene as host, or
 * starts as a client, then moves objects or feeds input, advances time with "run" steps and checks
 * cameras, audio, animations, UI and the current scene. The two helpers read a virtual camera's
 * priority and whether a player's movement action is enabled; the cutscene tests use them to see
 * when control is locked and handed back.
 */
using Cinemachine;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests
{
    /// <summary>
    /// In these tests priority 10 marks the live camera and 0 the idle one.
    /// </summary>
    static int Priority(string camera) => Play.Get<CinemachineVirtualCamera>(camera).Priority;

    static bool InputOn(string player) => Play.Get<PlayerInputs>(player).playerInput.Player.Movement.enabled;

    [Fact]
    public void ThePushedStoneRollsWithItsSoundAndStopsWithIt()
    {
        Play.Hosted("TutorialScene");
        Play.Place("Player1", 0, 0.9f);
        // With Player1 just below the stone, holding W for 0.2 s must push the stone past y 2.5
        // while its rolling sound plays.
        Play.Run("hold <Keyboard>/w 1 0", "run 0.2");
        Assert.True(Play.Find("Runestone").transform.position.y > 2.5f);
        Assert.True(Play.Playing("Runestone", "rolling"));

        // After the key is released, 2 s is enough for the stone to stop and its audio must stop
        // with it.
        Play.Run("hold <Keyboard>/w 0 0", "run 2");
        Assert.False(Play.Get<AudioSource>("Runestone").isPlaying);
    }

    [Fact]
    public void TheStoneSpeedOverTheCapIsCutBackToItWithoutTurningTheStone()
    {
        Play.Hosted("TutorialScene");
        var body = Play.Get<Rigidbody2D>("Runestone");
        body.velocity = new Vector2(0, 3);
        // One 0.02 s step must bring an upward speed of 3 down into the 1.6 to 1.7 range.
        Play.Run("run 0.02");
        Assert.InRange(body.velocity.y, 1.6f, 1.7f);
    }

    [Fact]
    public void TheStoneInTheActiveTempleRunsItsCutsceneThenTheOtherTempleEndsTheGame()
    {
        Play.Hosted("GameScene");
        Play.Run("hold <Mouse>/position 280 360", "run 0.2", "key <Mouse>/leftButton");
        var spawning = Play.Get<CloseSpawnersController>("Spawners");
        // At y -10, the temple that is not yet active, nothing fires and spawning keeps running.
        Play.Place("Runestone", 0, -10);
        Play.Run("run 0.1");
        Assert.False(spawning.Pause);

        // At y 10 the active temple fires its cutscene: spawning pauses, enemies and bullets are
        // cleared, Dragon2Camera goes live and Temple2 becomes the active temple.
        Play.Place("Runestone", 0, 10);
        Play.Run("run 0.1");
        Assert.True(spawning.Pause);
        Assert.Empty(Object.FindObjectsOfType<AIController>());
        Assert.Empty(Object.FindObjectsOfType<Bullet>());
        Assert.Equal(3.3f - 0.6f, spawning._spawnTimer, 3);
        Assert.Equal(10, Priority("Dragon2Camera"));
        Assert.True(Play.Get<Temple>("Temple2").Active && !Play.Get<Temple>("Temple1").Active);
        Assert.Same(Play.Find("Temple2").transform.Find("StoneSpot"), Play.Get<Arrow>("Arrow").target);

        // Moving the stone out to y 5 resumes spawning before it is delivered to Temple2 at y -10.
        Play.Place("Runestone", 0, 5);
        Play.Run("run 0.1");
        Assert.False(spawning.Pause);
        Play.Place("Runestone", 0, -10);
        Play.Run("run 0.1");
        Assert.Equal(10, Priority("Dragon1Camera"));
        // The win screen shows 6.5 s into that cutscene, and Temple2's win animation is playing
        // 0.5 s later.
        Play.Run("run 6.5");
        Assert.True(Play.Find("WinScreen").activeSelf);
        Play.Run("run 0.5");
        Assert.True(Play.Playing("Temple2", "win"));
    }

    [Fact]
    public void ACutsceneRaisesItsCameraLocksInputPlaysTheDragonAndGivesControlBack()
    {
        Play.Hosted("GameScene");
        Play.Run("run 0.1");
        // The cutscene is started directly, so the camera swap and input lock are checked before
        // any time passes.
        Play.Get<CameraControler>("CameraControler").Dragon2Scene(1);
        Assert.Equal((10, 0), (Priority("Dragon2Camera"), Priority("StoneCamera")));
        Assert.False(InputOn("Player1") || InputOn("Player2"));

        Play.Run("run 1.6");
        Assert.True(Play.Find("Dialogs").activeSelf);
        Assert.True(Play.Playing("CameraControler", "dragon1"));
        Play.Run("run 5");
        Assert.True(InputOn("Player1") && InputOn("Player2"));
        Assert.False(Play.Find("Dialogs").activeSelf);
        Assert.Equal((0, 10), (Priority("Dragon2Camera"), Priority("StoneCamera")));
    }

    [Fact]
    public void TheStoneReachingTheTutorialDragonLeadsEveryoneIntoTheGame()
    {
        Play.Hosted("TutorialScene");
        Play.Run("run 0.1");
        // At y 8 the stone reaches the tutorial dragon and starts its cutscene, which loads
        // GameScene after about 8.7 s in all.
        Play.Place("Runestone", 0, 8);
        Play.Run("run 0.1");
        Assert.Equal((10, 0), (Priority("DragonCamera"), Priority("StoneCamera")));
        Assert.False(InputOn("Player1"));

        Play.Run("run 1.5");
        Assert.True(Play.Find("Dialog").activeSelf);
        Assert.True(Play.Playing("TutorialDragon", "roar"));
        Play.Run("run 7.1");
        Assert.Equal("GameScene", Play.Scene);
    }

    [Fact]
    public void TheHostRestartsTheGameQuitEndsItAndLeavingShowsTheLostConnection()
    {
        Play.Hosted("GameScene");
        Play.Run("run 0.1");
        // Three hits bring up the game-over screen, and restarting reloads GameScene with all
        // three hearts.
        for (int i = 0; i < 3; i++) Play.Get<HealthSystem>("Player1").OnDmgTaken();
        Play.Run("run 0.1", "click OverRestartButton", "run 1.1");
        Assert.Equal("GameScene", Play.Scene);
        Assert.Equal("heart heart heart", Play.Hearts);
        Assert.False(Play.Find("GameOverScreen").activeSelf);

        Play.Run("click NetworkManager LeavePlayer", "run 0.1");
        Assert.Equal("LostConectionScene", Play.Scene);
        Play.Run("click QuitButton");
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void AClientCannotRestartButCanQuit()
    {
        Scenes.Start("Alice");
        NetworkManager.singleton.ServerChangeScene("GameScene");
        Play.Run("run 0.1");
        // Both restart buttons must stay non-interactable for a client, while quitting still
        // works.
        Assert.False(Play.Get<Button>("OverRestartButton").interactable || Play.Get<Button>("WinRestartButton").interactable);

        Play.Get<UIManager>("UIManager").QuitGame();
        Assert.True(Application.isQuitting);
    }
}
