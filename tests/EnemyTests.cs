/*
 * Checks enemy spawning, chasing, shooting and dying, and the shared heart count, all in the
 * hosted GameScene. Most tests go through Enemy, which hosts the scene, pauses the spawners and
 * places one melee or ranged prefab through Spawn, so that enemy is the only one present. Each
 * test steps the game with run commands and then reads the world. The hearts are read through
 * Play.Hearts, which names the sprites of Heart0 to Heart2 in order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// This is evaluated on each access, so it always finds the Spawners object of whatever scene
    /// is active at that moment.
    /// </summary>
    static CloseSpawnersController Spawning => Play.Get<CloseSpawnersController>("Spawners");

    /// <summary>
    /// The array is fetched fresh on each read, so it covers melee and ranged enemies alike, and an
    /// enemy drops out once it has been destroyed.
    /// </summary>
    static AIController[] Enemies => Object.FindObjectsOfType<AIController>();

    /// <summary>Puts one enemy of the spawners' kind (0 melee, 1 ranged) into the game, as the spawners do.</summary>
    static T Spawn<T>(int kind, float x, float y) where T : AIController
    {
        // The prefab comes from the first EnemySpawner found, so kind must be a valid index into
        // that spawner's ObjectsToSpawn list.
        var prefab = Object.FindObjectOfType<EnemySpawner>().ObjectsToSpawn[kind];
        var enemy = Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity).GetComponent<T>();
        enemy.transform.SetParent(Play.Find("Enemies").transform);
        enemy.ChangeAnimator();
        return enemy;
    }

    /// <summary>
    /// Spawning is paused before the enemy is placed, so no spawner adds a second enemy while the
    /// test runs time.
    /// </summary>
    static T Enemy<T>(int kind, float x, float y) where T : AIController
    {
        Play.Hosted("GameScene");
        Spawning.Pause = true;
        return Spawn<T>(kind, x, y);
    }

    [Fact]
    public void SpawnersAroundTheControllerSpawnBlueOrOrangeEnemiesOnATimer()
    {
        Play.Hosted("GameScene");
        Play.Place("Player1", -1.5f, -30);
        Play.Place("Player2", 1.5f, -30);
        Play.Run("run 0.1");
        Assert.Single(Enemies);

        // After one enemy at 0.1 seconds, exactly one more appears within the next 3.3 seconds.
        Play.Run("run 3.3");
        Assert.Equal(2, Enemies.Length);
        foreach (var enemy in Enemies)
        {
            Assert.NotEqual(Creature.Type.Player, enemy.Type);
            // Assert.EndsWith takes the expected suffix first, so the animator controller's name
            // must end with the name of the enemy's Type.
            Assert.EndsWith(enemy.Type.ToString(), enemy.GetComponent<Animator>().runtimeAnimatorController.name);
            Assert.True(Mathf.Abs(enemy.transform.position.x) <= 5 && Mathf.Abs(enemy.transform.position.y) <= 5);
        }
    }

    [Fact]
    public void SpawnersOutsideTheRingStayIdleSpawningWaitsWhilePausedAndStopsAtTheCap()
    {
        Play.Hosted("GameScene");
        var spawners = Object.FindObjectsOfType<EnemySpawner>();
        // Spawners 1 and 2 are moved to about one unit from the origin and spawner 3 is moved
        // thirty units out. The single enemy that appears later has y between 2.3 and 5, which
        // places it at spawner 0, whose scene position is left unchanged.
        spawners[1].transform.position = new Vector3(0, -1, 0);
        spawners[2].transform.position = new Vector3(1, 0, 0);
        spawners[3].transform.position = new Vector3(-30, 0, 0);
        spawners[0].ObjectsToSpawn.RemoveAt(1);
        // Caps the game at one enemy with a 0.1 second timer. The paused 0.5 seconds spans five
        // timer periods and the unpaused 0.3 seconds spans three, yet exactly one enemy may
        // appear.
        Scenes.Set(Spawning, "_maxEnemies", 1, "_spawnTimer", 0.1f);
        Spawning.Pause = true;
        Play.Run("run 0.5");
        Assert.Empty(Enemies);

        Spawning.Pause = false;
        Play.Run("run 0.3");
        Assert.Single(Enemies);
        Assert.All(Enemies, e => Assert.InRange(e.transform.position.y, 2.3f, 5));
    }

    [Fact]
    public void AMeleeEnemyChasesTheClosestPlayerStopsNearItAndHitsOncePerCooldown()
    {
        var melee = Enemy<MeleeController>(0, -1.5f, 4);
        Play.Run("run 1");
        // The third argument rounds both values to one decimal place before comparing them, so
        // after one second the enemy still moves straight down at x -1.5.
        Assert.Equal(-1.5f, melee.transform.position.x, 1);
        Assert.Equal("heart heart heart", Play.Hearts);

        Play.Run("run 0.6");
        // By 1.6 seconds the enemy has stopped at y 0.9 to 1.05 and has hit once. It does not hit
        // again 0.8 seconds later but does 0.3 seconds after that, so the cooldown ends between
        // 0.8 and 1.1 seconds after a hit.
        Assert.InRange(melee.transform.position.y, 0.9f, 1.05f);
        Assert.Equal("heart heart emptyHeart", Play.Hearts);
        Play.Run("run 0.8");
        Assert.Equal("heart heart emptyHeart", Play.Hearts);
        Play.Run("run 0.3");
        Assert.Equal("heart emptyHeart emptyHeart", Play.Hearts);
    }

    [Fact]
    public void ARangedEnemyRunsInShootsPlayerBulletsAndRunsAgainWhenTheTargetLeaves()
    {
        var ranged = Enemy<RangedController>(1, -1.5f, 5.5f);
        Play.Run("run 0.5");
        Assert.Equal(RangedController.RangedStates.Run, ranged.CurrentState);

        Play.Run("run 0.5");
        Assert.Equal(RangedController.RangedStates.Shoot, ranged.CurrentState);
        Assert.Equal("heart heart heart", Play.Hearts);
        Play.Run("run 1");
        Assert.Equal("heart heart emptyHeart", Play.Hearts);

        // Moving both players down to y -5 takes the target away, and within one second the ranged
        // enemy is back in Run.
        Play.Place("Player1", -1.5f, -5);
        Play.Place("Player2", 1.5f, -5);
        Play.Run("run 1");
        Assert.Equal(RangedController.RangedStates.Run, ranged.CurrentState);
    }

    [Fact]
    public void AHitEnemyBurstsAndLosingTheLastHeartEndsTheGame()
    {
        var melee = Enemy<MeleeController>(0, 10, 10);
        Play.Run("run 0.1");
        melee.GetComponent<HealthSystem>().OnDmgTaken();
        Play.Run("run 0.1");
        // A destroyed UnityEngine.Object converts to false, so this checks that the enemy is gone.
        Assert.False(melee);
        Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Particles(Clone)"));

        // A new enemy is added and spawning is unpaused, so that the game over step can be seen
        // pausing the spawners again and clearing every enemy.
        Spawn<RangedController>(1, -10, 10);
        Spawning.Pause = false;
        var player = Play.Get<HealthSystem>("Player1");
        player.OnDmgTaken();
        Assert.True(Play.Playing("Player1", "hit"));
        player.OnDmgTaken();
        Assert.Equal("heart emptyHeart emptyHeart", Play.Hearts);
        Assert.False(Play.Find("GameOverScreen").activeSelf);
        // The third hit takes the last heart. The game over screen is checked after a 0.1 second
        // run.
        player.OnDmgTaken();
        Play.Run("run 0.1");
        Assert.True(Play.Find("GameOverScreen").activeSelf);
        Assert.True(Spawning.Pause);
        Assert.Empty(Enemies);
    }

    [Fact]
    public void GlobalHealthTakesAClientsLoweredCountAndIgnoresAHigherOneOrOnePastTheHearts()
    {
        Play.Hosted("GameScene");
        Play.Run("run 0.1");
        var health = Play.Get<GlobalHealth>("GlobalHealth");
        // The argument acts as the heart count the caller reports. From three hearts, 2 and then 1
        // lower the count to one heart, while the later 2 and 3 are above the current count, leave
        // it at one and cause no game over.
        health.CmdTakeDmg(2);
        health.CmdTakeDmg(1);
        health.CmdTakeDmg(2);
        health.CmdTakeDmg(3);
        Assert.Equal("heart emptyHeart emptyHeart", Play.Hearts);
        Assert.False(Play.Find("GameOverScreen").activeSelf);
    }
}
