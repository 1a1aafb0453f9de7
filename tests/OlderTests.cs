/*
 * Builds small scenes with Play.Old, whose build callback runs when OldScene loads and creates
 * only the objects the tested components need. The tests then check the pause and win menus, the
 * scene loader's fade, a layer-gated cutscene, the damage caller, the stone's speed cap, a
 * trigger-driven canvas, the speech bubble, the audio manager and dialogue removal. Field values
 * are passed to Scenes.Add as name and value pairs. Play.Loader supplies a SceneLoader with a
 * Transition child and an Animator for the components that load scenes.
 */
using Cinemachine;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The older local version's classes, on the few objects that their fields name.</summary>
public class OlderTests
{
    /// <summary>
    /// Creates a named object at (x, 0) on the given layer with a Rigidbody2D and a
    /// CircleCollider2D, so it can enter trigger colliders.
    /// </summary>
    static GameObject Body(string name, float x, int layer = 0)
    {
        var body = Scenes.Obj(name, null, x, 0, layer: layer);
        Scenes.Add<Rigidbody2D>(body);
        Scenes.Add<CircleCollider2D>(body);
        return body;
    }

    [Fact]
    public void EscapePausesAndResumesAndRestartReloadsTheSceneWithTimeRunning()
    {
        // Assigned inside the build callback. When RestartGame reloads OldScene the callback runs
        // again, so afterwards this variable refers to the new scene's component.
        ButtonFunctions menu = null;
        Play.Old(() =>
        {
            var canvas = Scenes.Obj("PauseMenu");
            Scenes.Add<Canvas>(canvas);
            menu = Scenes.Add<ButtonFunctions>(canvas, "sceneLoader", Play.Loader());
        });
        var shown = menu.GetComponent<Canvas>();
        Assert.False(shown.enabled);
        // Escape toggles the menu. The first press shows the canvas with timeScale 0, the second
        // hides it and restores time, and the third pauses again so that ResumeGame can be seen
        // undoing the pause.
        Play.Run("key <Keyboard>/escape");
        Assert.True(shown.enabled && Time.timeScale == 0);
        Play.Run("key <Keyboard>/escape");
        Assert.False(shown.enabled || Time.timeScale == 0);
        Play.Run("key <Keyboard>/escape");
        menu.ResumeGame();
        Assert.False(shown.enabled || Time.timeScale == 0);

        var first = menu;
        // Pausing before RestartGame shows that the reload brings timeScale back to 1.
        Play.Run("key <Keyboard>/escape");
        first.RestartGame();
        Play.Run("run 1.1");
        Assert.Equal(1, Time.timeScale);
        // The old component is destroyed along with its scene, while menu now refers to the copy
        // built for the reloaded scene.
        Assert.False(first);
        Assert.True(menu);
        menu.ExitButton();
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void TheSceneLoaderFadesInLoadsWithTimeRestoredAndWinButtonsRestartOrQuit()
    {
        winscreenbuttons buttons = null;
        Play.Old(() => buttons = Scenes.Add<winscreenbuttons>(Scenes.Obj("WinButtons"), "sceneLoader", Play.Loader()));
        // Loading the scene starts with Transition shown, and the loader turns it off within 2.1
        // seconds.
        Assert.True(Play.Find("Transition").activeSelf);
        Play.Run("run 2.1");
        Assert.False(Play.Find("Transition").activeSelf);

        var first = buttons;
        // Time is frozen before each load so that the assertions show loading restores timeScale
        // to 1.
        Time.timeScale = 0;
        first.RestartGame();
        Play.Run("run 1.1");
        Assert.False(first);
        Assert.True(buttons);
        Assert.Equal("OldScene", Play.Scene);

        Time.timeScale = 0;
        // Build index 1 resolves to Lobby, as the check after 1.1 seconds confirms.
        Play.Get<SceneLoader>("SceneLoader").LoadScene(1);
        Play.Run("run 1.1");
        Assert.Equal(("Lobby", 1f), (Play.Scene, Time.timeScale));
        buttons.ExitButton();
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void OnlyALayer6ColliderStartsTheHardTutorialCutsceneWhichLoadsScene1()
    {
        CinemachineVirtualCamera dragon = null;
        Play.Old(() =>
        {
            dragon = Scenes.Add<CinemachineVirtualCamera>(Scenes.Obj("DragonCamera"));
            var zone = Scenes.Obj("HardScriptTutorial");
            Scenes.Add<CircleCollider2D>(zone, "isTrigger", true);
            Scenes.Add<HardScriptTutorial>(zone, "dragon", dragon, "buble", Scenes.Obj("Bubble", active: false), "sceneLoader", Play.Loader());
            // Other stays on the default layer and Stone goes on layer 6. Both start away from the
            // trigger until they are placed in it.
            Body("Other", 5);
            Body("Stone", 10, 6);
        });
        Play.Place("Other", 0, 0);
        Play.Run("run 0.1");
        // A default-layer body inside the trigger leaves the dragon camera at priority 10. The
        // layer 6 body raises it to 100, the bubble shows by 1.6 seconds and Lobby loads by 7.7
        // seconds after the stone enters.
        Assert.Equal(10, dragon.Priority);

        Play.Place("Stone", 0, 0);
        Play.Run("run 0.1");
        Assert.Equal(100, dragon.Priority);
        Play.Run("run 1.5");
        Assert.True(Play.Find("Bubble").activeSelf);
        Play.Run("run 6.1");
        Assert.Equal("Lobby", Play.Scene);
    }

    [Fact]
    public void ADamageCallerPassesTheHitToItsHealthSystem()
    {
        Play.Hosted("GameScene");
        Play.Run("run 0.1");
        // The caller is wired to Player1's HealthSystem, so one Blue hit costs one of the three
        // hearts.
        var caller = Scenes.Add<OnDamageCaller>(Scenes.Obj("DamageCaller"), "_healthSystem", Play.Get<HealthSystem>("Player1"));
        caller.DoDamage(EnemyType.Type.Blue);
        Assert.Equal("heart heart emptyHeart", Play.Hearts);
    }

    [Fact]
    public void TheOldStoneCutsItsSpeedToTheCapWithoutTurning()
    {
        Runeston stone = null;
        Play.Old(() => stone = Scenes.Add<Runeston>(Body("OldStone", 0)));
        // Starting at 3 units per second along x, a single 0.02 second run leaves the x speed
        // between 1.6 and 1.7, so the cap is applied within one step.
        stone.GetComponent<Rigidbody2D>().velocity = new Vector2(3, 0);
        Play.Run("run 0.02");
        Assert.InRange(stone.GetComponent<Rigidbody2D>().velocity.x, 1.6f, 1.7f);
    }

    [Fact]
    public void ThePlayersCanvasShowsWhileSomethingIsInTheTrigger()
    {
        Canvas canvas = null;
        Play.Old(() =>
        {
            var player = Body("Player", 5);
            canvas = Scenes.Add<Canvas>(Scenes.Obj("PlayerCanvas", player));
            var zone = Scenes.Obj("Zone");
            Scenes.Add<CircleCollider2D>(zone, "isTrigger", true);
            Scenes.Add<UITesting>(zone, "player", player);
        });
        // The player starts at x 5, outside the zone. Placing it at the origin turns its child
        // canvas on, and moving it back turns the canvas off.
        Play.Place("Player", 0, 0);
        Play.Run("run 0.1");
        Assert.True(canvas.enabled);
        Play.Place("Player", 5, 0);
        Play.Run("run 0.1");
        Assert.False(canvas.enabled);
    }

    [Fact]
    public void TheBubbleSetsItsTextAndFollowsTheOffset()
    {
        TextMeshProUGUI text = null;
        Play.Old(() =>
        {
            text = Scenes.Add<TextMeshProUGUI>(Scenes.Obj("BubbleText"));
            Scenes.Add<BubbleTextUI>(Scenes.Obj("Bubble"), "bubbleText", text, "imageContainer", Scenes.Obj("Image"), "offset", Scenes.Obj("Offset", null, 2, 3));
        });
        // After one step the bubble has written Testing! into its text and moved Image to the
        // Offset object's position (2, 3).
        Play.Run("run 0.1");
        Assert.Equal("Testing!", text.text);
        Assert.Equal(new Vector2(2, 3), (Vector2)Play.Find("Image").transform.position);
    }

    [Fact]
    public void TheAudioManagerGivesEachSoundASourceAndPlaysAndStopsByName()
    {
        AudioManager audio = null;
        Play.Old(() => audio = Scenes.Add<AudioManager>(Scenes.Obj("Audio"), "sounds", new[]
        {
            new Sound { name = "theme", clip = new AudioClip("theme", 60), volume = 0.5f, pitch = 1 },
            new Sound { name = "step", clip = new AudioClip("step", 1), volume = 1, pitch = 1 },
        }));
        // Each Sound entry gets its own AudioSource on the manager, two here, and Play, Stop and
        // newIsPlaying each act on one sound by name.
        Assert.Equal(2, audio.gameObject.GetComponents<AudioSource>().Length);
        audio.Play("theme");
        Assert.True(audio.newIsPlaying("theme"));
        Assert.False(audio.newIsPlaying("step"));
        audio.Stop("theme");
        Assert.False(audio.newIsPlaying("theme"));
    }

    [Fact]
    public void DestroyingADialogueRemovesItsObject()
    {
        Play.Old(() => Scenes.Add<DestroyDialogue>(Scenes.Obj("Dialogue")));
        Play.Get<DestroyDialogue>("Dialogue").Destroy();
        // Unity destroys objects at the end of a frame, so a short run is needed before Find stops
        // returning the dialogue.
        Play.Run("run 0.02");
        Assert.Null(Play.Find("Dialogue"));
    }
}
