/*
 * Plays the boss levels frame by frame with World's stepping and input helpers. Each boss's attack
 * pattern is judged by its current animation name and by how many Shockwave, MovingShockwave and
 * DustTrail objects exist. Boss keeps the player alive through long phases, and InstaGib is added
 * only where a quick kill is needed. The last test loads the Forest scene instead to check the
 * camera. Scene changes are read from SceneManager's active scene name, which changes only when a
 * pending load is applied.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BossTests : World
{
    // Plays the level of that boss from the start: the player is in its arena at once
    static T Boss<T>(int level) where T : EnemyBoss
    {
        LevelsManager.Instance.PlayLevel(level);
        // GodMode is set on PlayerActor.Instance just below, so the wait needs the player to exist
        // as well as the boss.
        StepUntil(() => PlayerActor.Instance != null && Find<T>() != null);
        PlayerActor.Instance.GodMode = true;
        Step(2);
        return Find<T>();
    }

    /// <summary>
    /// Counts every live component of T. Count&lt;Shockwave&gt; also counts MovingShockwave
    /// objects, as the filter on the cyclops's waves shows.
    /// </summary>
    static int Count<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>().Length;
    }

    [Fact]
    public void TheCyclopsAttacksWithShockwavesShakesTheScreenAndDiesEndingTheLevel()
    {
        CyclopsBoss cyclops = Boss<CyclopsBoss>(1);
        // Its footsteps shake the screen as it walks up; the third heavy attack is a bash
        StepUntil(() => GameCamera.Instance.IsScreenShaking() && Animation(cyclops) == "Run");
        StepUntil(() => Animation(cyclops) == "Fist Attack");
        // The player runs past it to its right
        Hold("Horizontal", 70);
        StepUntil(() => Animation(cyclops) == "Club Attack");
        // One moving wave plus one still one: 2 in all, because moving waves also count as
        // Shockwave.
        StepUntil(() => Count<MovingShockwave>() == 1 && Count<Shockwave>() == 2);
        // Facing the player on its right, its club lands in front of it
        Assert.Contains(Object.FindObjectsOfType<Shockwave>(), w => !(w is MovingShockwave) && w.transform.position.x > cyclops.transform.position.x);
        StepUntil(() => Animation(cyclops) == "Bash Attack");
        StepUntil(() => Count<MovingShockwave>() == 2 && Count<Shockwave>() == 3);
        // InstaGib is set only now, so the single Attack press below is what kills it.
        PlayerActor.Instance.InstaGib = true;
        StepUntil(() => Animation(cyclops) == "Idle");
        Press("Attack");
        StepUntil(() => Animation(cyclops) == "Death", 40);
        Assert.False(cyclops.IsDead);
        StepUntil(() => cyclops.IsDead, 100);
        // The name changes when SceneManager applies the load at a frame's end; the save should
        // then list level 1 as completed.
        StepUntil(() => SceneManager.GetActiveScene().name == "Level Map");
        Assert.Contains(1, SaveDataManager.ActiveSave.completedLevels);
    }

    [Fact]
    public void TheTribalChiefSwingsItsAxeBashesThenDashesLeavingDustTrails()
    {
        TribalChiefBoss chief = Boss<TribalChiefBoss>(2);
        StepUntil(() => Animation(chief) == "Axe Attack");
        // Three bashes, each with its shockwave, before the dash phase
        for (int i = 0; i < 3; i++)
        {
            StepUntil(() => Animation(chief) == "Bash Attack");
            // For the count to reach exactly 1 on each pass, the earlier bash's wave must be gone.
            StepUntil(() => Count<Shockwave>() == 1);
            // Waiting out the bash makes the next pass wait for a fresh Bash Attack instead of
            // matching this one.
            StepUntil(() => Animation(chief) != "Bash Attack");
        }
        Assert.Equal(0, Count<DustTrail>());
        StepUntil(() => Animation(chief) == "Dash");
        StepUntil(() => Count<DustTrail>() > 1);
        StepUntil(() => Animation(chief) != "Dash");
        // The player dead, it waits for its next dash
        Scenes.Field(PlayerActor.Instance, "health", 0);
        // Console output goes to a StringWriter for the 300 frames and is restored before the
        // asserts, so whatever is written there meanwhile can be searched for 'error'.
        TextWriter stdout = System.Console.Out;
        StringWriter log = new StringWriter();
        System.Console.SetOut(log);
        Step(300);
        System.Console.SetOut(stdout);
        Assert.DoesNotContain("error", log.ToString());
        Assert.Equal("Idle", Animation(chief));
    }

    [Fact]
    public void TheTitanSpawnsPunchesBashesShardsThenDropsOrbsOnThePlayersSpot()
    {
        TitanBoss titan = Boss<TitanBoss>(3);
        Assert.Equal("Spawn", Animation(titan));
        StepUntil(() => Animation(titan) == "Idle");
        StepUntil(() => Animation(titan) == "Fist Attack Left");
        StepUntil(() => Count<Shockwave>() == 1);
        StepUntil(() => Animation(titan) == "Bash Attack");
        StepUntil(() => Count<MovingShockwave>() == 5);
        // Assert.Same checks reference identity: every shard carries the titan's own
        // bashShardsAttack object.
        Assert.All(Object.FindObjectsOfType<MovingShockwave>(), shard => Assert.Same(titan.bashShardsAttack, shard.attack));
        StepUntil(() => Find<TitanBossOrbInitiator>() != null);
        TitanBossOrb orb = null;
        StepUntil(() => (orb = Find<TitanBossOrb>()) != null);
        // The player's position when the orb appears must equal the orb's position exactly, not
        // approximately.
        Vector3 spot = PlayerActor.Instance.Position;
        Assert.Equal(spot, orb.transform.position);
        StepUntil(() => orb == null);
        Assert.Contains(Object.FindObjectsOfType<Shockwave>(), s => s.transform.position == spot);
    }

    [Fact]
    public void TheTitansArmsShowTheHitsThatLandOnThem()
    {
        TitanBoss titan = Boss<TitanBoss>(3);
        StepUntil(() => Animation(titan) == "Idle");
        // Close enough to reach the left arm and not the body
        Hold("Horizontal", 10);
        Press("Attack");
        Spine.AnimationState state = titan.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().state;
        StepUntil(() => state.GetCurrent(1) != null, 30);
        Assert.Equal("Hit Left Arm", state.GetCurrent(1).Animation.Name);
        Assert.Equal(90, titan.Health);
    }

    [Fact]
    public void TheCameraFollowsThePlayerWithinItsBoundaryAndShakes()
    {
        Load("Forest");
        PlayerActor player = PlayerActor.Instance;
        player.GodMode = true;
        Transform camera = GameCamera.Instance.transform;
        // The left boundary (-10) holds the camera; the view's edge holds the player
        Hold("Horizontal", 60, -1);
        // 5 * 16/9 ≈ 8.89 is half the view's width, so a view whose left edge is at -10 has its
        // centre at about -1.11.
        Assert.Equal(-10 + 5 * 16f / 9, camera.position.x, 2);
        // The player stops 1 unit inside that edge: -1.11 - 8.89 + 1 ≈ -9.
        Assert.Equal(camera.position.x - 5 * 16f / 9 + 1, player.Position.x, 2);
        Hold("Horizontal", 60);
        Step(90);
        Assert.Equal(player.Position.x, camera.position.x, 0);
        GameCamera.Instance.ShakeScreen(new TimedScreenShake(0.4f, 0.2f));
        Step();
        Assert.True(GameCamera.Instance.IsScreenShaking());
        Assert.NotEqual(GameCamera.Instance.camPosition.x, camera.position.x);
        StepUntil(() => !GameCamera.Instance.IsScreenShaking(), 15);
        // At a boundary's last vertex, its height
        CameraBoundary boundary = camera.GetComponent<CameraBoundary>();
        boundary.bottomVertices.Add(new Vector2(0, -3));
        Assert.Equal(-3, boundary.GetBottomBoundary(0));
    }
}
