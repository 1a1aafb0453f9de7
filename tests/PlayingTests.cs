/*
 * Checks player control in the hosted tutorial and game scenes. It covers movement input, the move
 * command's length cap and its rejection of non-finite input, gun aiming and hand switching, the
 * partner ring, firing and its refusals, taking the gun, colour matching for bullets, and bullet
 * lifetime. Host input goes through hold and key commands and moves Player1. Actions for Player2
 * are sent as click commands that name a command method on Player2.
 */
using Mirror;
using UnityEngine;
using Xunit;

public class PlayingTests
{
    /// <summary>
    /// Casting to Vector2 drops z, so position comparisons ignore depth.
    /// </summary>
    static Vector2 At(string name) => Play.Find(name).transform.position;

    static int Bullets => Object.FindObjectsOfType<Bullet>().Length;

    /// <summary>
    /// The tests read this transform's parent to see which player holds the gun.
    /// </summary>
    static Transform Gun => Object.FindObjectOfType<Gun>().transform;

    [Fact]
    public void MovementInputMovesOnlyTheOwnedPlayer()
    {
        Play.Hosted("TutorialScene");
        Play.Run("hold <Keyboard>/w 1 0", "run 0.1");

        // After 0.1 seconds of holding W, Player1 is about one unit higher and its
        // VerticalVelocity float is 1, while Player2 has not moved.
        Assert.Equal(1f, At("Player1").y, 1);
        Assert.Equal(1f, Play.Get<Animator>("Player1").floats["VerticalVelocity"]);
        Assert.Equal(0f, At("Player2").y);
    }

    [Fact]
    public void AMoveIsCappedAtLengthOneAndNaNOrInfinityGivesNoMovement()
    {
        Play.Hosted("TutorialScene");
        var body = Play.Get<Rigidbody2D>("Player2");
        // The vector (3, 4) has length 5 and is scaled to (0.6, 0.8), and the resulting velocity
        // (6, 8) is that unit direction times 10.
        Play.Run("click Player2 CmdMove 3 4");
        Assert.Equal((6f, 8f), (body.velocity.x, body.velocity.y));

        // A NaN or infinite component gives zero velocity instead of passing through.
        Play.Run("click Player2 CmdMove NaN 1");
        Assert.Equal(Vector2.zero, body.velocity);
        Play.Run("click Player2 CmdMove 1 Infinity");
        Assert.Equal(Vector2.zero, body.velocity);
    }

    [Fact]
    public void ThePointerTurnsTheGunSwitchingHandsPastTheLimitsAndClamping()
    {
        Play.Hosted("TutorialScene");
        Play.Run("hold <Mouse>/position 1000 360", "run 0.1");
        Assert.Equal(At("HandR"), (Vector2)Gun.position);
        Assert.Equal(0f, Gun.rotation.eulerAngles.z, 1);

        // With the pointer at x 280 the gun moves to HandL at 180 degrees and shows the gunL
        // sprite, while x 1000 keeps it on HandR at 0 degrees.
        Play.Run("hold <Mouse>/position 280 360", "run 0.1");
        Assert.Equal(At("HandL"), (Vector2)Gun.position);
        Assert.Equal(180f, Gun.rotation.eulerAngles.z, 1);
        Assert.Equal("gunL", Gun.GetComponent<SpriteRenderer>().sprite.name);

        // Coming back from the right hand, the pointer at (524.8, 432) keeps the gun on HandR, and
        // the test expects 110 degrees there.
        Play.Run("hold <Mouse>/position 1000 360", "run 0.1", "hold <Mouse>/position 524.8 432", "run 0.1");
        Assert.Equal(At("HandR"), (Vector2)Gun.position);
        Assert.Equal(110f, Gun.rotation.eulerAngles.z, 1);
    }

    [Fact]
    public void TheRingShowsWhenThePartnerIsInShootingRange()
    {
        Play.Hosted("TutorialScene");
        Play.Run("run 0.1");
        var ring = Play.Find("Player2").transform.Find("Ring");
        Assert.False(Play.Find("Player1").transform.Find("Ring").gameObject.activeSelf);
        // Only Player2 shows a ring. Its alpha is 0.5 at the starting spot and becomes 1 with
        // Player2 at x 10.
        Assert.Equal(0.5f, ring.GetComponent<SpriteRenderer>().color.a);

        Play.Place("Player2", 10, 0);
        Play.Run("run 0.1");
        Assert.Equal(1f, ring.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void FiringSpawnsABulletAtTheMuzzleAlongTheGunWithAShotSound()
    {
        Play.Hosted("TutorialScene");
        Play.Run("hold <Mouse>/position 1000 360", "run 0.1", "key <Mouse>/leftButton");

        var bullet = Play.Find("BlueBullet(Clone)");
        // The bullet starts at EndR and, 0.1 seconds later, is about one unit further along x, the
        // gun's direction at 0 degrees.
        Assert.Equal(At("EndR"), (Vector2)bullet.transform.position);
        Assert.True(Play.Playing("Player1", "shot"));
        Play.Run("run 0.1");
        Assert.Equal(At("EndR").x + 1, bullet.transform.position.x, 1);
    }

    [Fact]
    public void AShotIsRefusedWhileReloadingWithoutTheGunOrWithThePartnerTooNearOrTooFar()
    {
        Play.Hosted("TutorialScene");
        // Two presses in a row give one bullet, because the second one falls within the reload
        // time.
        Play.Run("hold <Mouse>/position 1000 360", "run 0.1", "key <Mouse>/leftButton", "key <Mouse>/leftButton");
        Assert.Equal(1, Bullets);

        Play.Run("run 0.3", "click Player2 CmdShot");
        Assert.Equal(1, Bullets);
        // With Player2 at x -0.5 or x 6 no shot leaves, while at x 4 one does.
        Play.Place("Player2", -0.5f, 0);
        Play.Run("key <Mouse>/leftButton");
        Play.Place("Player2", 6, 0);
        Play.Run("key <Mouse>/leftButton");
        Assert.Equal(1, Bullets);
        Play.Place("Player2", 4, 0);
        Play.Run("key <Mouse>/leftButton");
        Assert.Equal(2, Bullets);
    }

    [Fact]
    public void APlayerWithoutTheGunTakesItFromANearPartnerOnly()
    {
        Play.Hosted("TutorialScene");
        // Player2 cannot take the gun from its starting spot. At x -0.5 it takes the gun onto its
        // HandR, with a steal or stolen sound, and pressing E returns the gun to Player1.
        Play.Run("run 0.1", "click Player2 CmdTakeGun");
        Assert.Equal("Player1", Gun.parent.name);

        Play.Place("Player2", -0.5f, 0);
        Play.Run("click Player2 CmdTakeGun");
        Assert.Equal("Player2", Gun.parent.name);
        Assert.Equal((Vector2)Play.Find("Player2").transform.Find("HandR").position, (Vector2)Gun.position);
        Assert.True(Play.Playing("Player2", "steal") || Play.Playing("Player1", "stolen"));

        Play.Run("key <Keyboard>/e");
        Assert.Equal("Player1", Gun.parent.name);
    }

    [Fact]
    public void ABulletDestroysAnEnemyOfItsColourAndPassesThroughTheOther()
    {
        Play.Hosted("TutorialScene");
        Play.Place("TutorialEnemyOrange", 3, 0.1f);
        Play.Place("TutorialEnemyBlue", 5, 0.1f);
        // The orange enemy at x 3 lies in the path before the blue one at x 5. The blue bullet
        // passes the orange enemy, destroys the blue one and is itself gone within one second.
        Play.Run("hold <Mouse>/position 1000 360", "run 0.1", "key <Mouse>/leftButton", "run 1");

        Assert.Null(Play.Find("TutorialEnemyBlue"));
        Assert.NotNull(Play.Find("TutorialEnemyOrange"));
        Assert.Equal(0, Bullets);
    }

    [Fact]
    public void BulletsEndOnWallsExpireAndHurtPlayersOnlyWhenOfPlayerType()
    {
        Play.Hosted("GameScene");
        // Pausing the spawners keeps enemies from catching the bullets.
        Play.Get<CloseSpawnersController>("Spawners").Pause = true;
        Play.Run("hold <Mouse>/position 1000 360", "run 0.1", "key <Mouse>/leftButton", "run 0.3",
            "hold <Mouse>/position 280 360", "run 0.1", "key <Mouse>/leftButton", "run 0.6");
        // One shot goes right at 0.1 seconds and one goes left at 0.5 seconds. At 1.1 seconds one
        // of them is already gone and no heart is lost, and both are gone 1.5 seconds later.
        Assert.Equal(1, Bullets);
        Assert.Equal("heart heart heart", Play.Hearts);

        Play.Run("run 1.5");
        Assert.Equal(0, Bullets);
    }
}
