/*
 * Builds small arenas in code through the Scenes helpers, then steps frames to check how enemies,
 * traps, pickups and level pieces act on the player and on each other. Fight sets up the shared
 * base and makes the first level current, and each test then places its own objects at chosen
 * positions. Private state is reached through Scenes.Field or reflection, as with the static
 * combat queue that all NormalEnemyMinion instances share. Several asserts count damage down from
 * a starting health of 100 for the player and 30 for a melee tribesman.
 */
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EnemyTests : World
{
    // Camera, menus, the player at (0, -2); enemies give the first level's experience
    static PlayerActor Fight()
    {
        Scenes.LevelBase(-50, 50, 0);
        LevelsManager.Instance.currentLevel = LevelsManager.Instance.levels[0];
        Step();
        return PlayerActor.Instance;
    }

    [Fact]
    public void MeleeTribesmenQueueTwoInCombatAndOneAttacksAtOnce()
    {
        Fight().GodMode = true;
        // Two stand on the player's row at x 4 and -4 and the third a unit higher at x 5, so three
        // compete for the two queue places.
        MeleeTribesman[] melees = { Scenes.Melee("1", new Vector3(4, -2, 0)), Scenes.Melee("2", new Vector3(-4, -2, 0)), Scenes.Melee("3", new Vector3(5, -1, 0)) };
        // Each attacks whenever it may, so only the limit keeps two from attacking together
        foreach (MeleeTribesman melee in melees)
        {
            Scenes.Field(melee, "attackBaseChance", 1f);
        }
        // combatQueue is a private static field, so the one queue shared by all three is read
        // through reflection.
        EnemyQueue queue = (EnemyQueue)typeof(NormalEnemyMinion).GetField("combatQueue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        int attacks = 0;
        for (int i = 0; i < 200; i++)
        {
            Step();
            Assert.InRange(queue.queuedEnemies.Count, 0, 2);
            int attacking = melees.Count(m => Animation(m).StartsWith("Attack"));
            Assert.InRange(attacking, 0, 1);
            // This sums attacking frames, not attacks: one attack animation lasting 20 frames adds
            // 20, and the test only needs the total to be above zero.
            attacks += attacking;
        }
        // After 200 frames the queue is full, with the third tribesman left out.
        Assert.Equal(2, queue.queuedEnemies.Count);
        Assert.True(attacks > 0);
    }

    [Fact]
    public void MeleeTribesmanHurtsThePlayerOnlyWhileAttacking()
    {
        PlayerActor player = Fight();
        MeleeTribesman melee = Scenes.Melee("Melee", new Vector3(2.5f, -2, 0));
        // Its hitbox overlaps the player's from the start; it first attacks after about a second
        Step(50);
        // No damage in the first 50 frames even though the hitboxes overlap, so contact alone
        // doesn't hurt.
        Assert.Equal(100, player.Health);
        StepUntil(() => player.Health < 100, 600);
        Assert.StartsWith("Attack", Animation(melee));
        // Exactly one attack's damage, counted down from 100.
        Assert.Equal(100 - melee.attack.damage, player.Health);
    }

    [Fact]
    public void MeleeTribesmanHitByThePlayerIsHurtAndKnockedBack()
    {
        Fight();
        MeleeTribesman melee = Scenes.Melee("Melee", new Vector3(2, -2, 0));
        Step();
        Press("Attack");
        // A drop below its starting 30 health marks the frame the hit lands.
        StepUntil(() => melee.Health < 30, 60);
        float x = melee.transform.position.x;
        Step(2);
        Assert.Equal("Hit", Animation(melee));
        // Two frames later it is in its Hit animation and has moved right, away from the player
        // standing to its left.
        Assert.True(melee.transform.position.x > x);
    }

    [Fact]
    public void MeleeTribesmanDiesIntoACorpseAndGivesItsExperience()
    {
        PlayerActor player = Fight();
        player.InstaGib = true;
        MeleeTribesman melee = Scenes.Melee("Melee", new Vector3(2, -2, 0));
        GameObject body = melee.gameObject;
        Step();
        Press("Attack");
        StepUntil(() => body.GetComponent<EnemyCorpse>() != null, 60);
        Step(2);
        // The Enemy component is gone but the GameObject stays, so the animation is read through
        // the transform.
        Assert.Null(body.GetComponent<Enemy>());
        Assert.Equal("Death", Animation(body.transform));
        // 3 experience: 2 make level 2, 1 is left
        Assert.Equal(2, player.Level);
        Assert.Equal(1, player.Experience);
    }

    [Fact]
    public void RangedTribesmanThrowsAnAxeThatFliesSpinsAndHurts()
    {
        PlayerActor player = Fight();
        Scenes.Ranged("Ranged", new Vector3(3, -2, 0));
        StepUntil(() => Object.FindObjectOfType<AxeProjectile>() != null, 600);
        AxeProjectile axe = Object.FindObjectOfType<AxeProjectile>();
        // Thrown from its front, beside the player; a step back lets it fly before it hits
        player.transform.position = new Vector3(-3, -2, 0);
        Vector3 position = axe.transform.position;
        Quaternion spin = axe.visualObject.transform.rotation;
        Step();
        // Within one step the axe moves and its visual object turns.
        Assert.NotEqual(position, axe.transform.position);
        Assert.NotEqual(spin, axe.visualObject.transform.rotation);
        StepUntil(() => axe == null, 60);
        // The destroyed axe's managed fields can still be read, so its attack gives the expected
        // loss.
        Assert.Equal(100 - axe.attack.damage, player.Health);
    }

    [Fact]
    public void CaveTrollFistsThenBashesWithAShockwaveThatShakesAndHurtsOnce()
    {
        PlayerActor player = Fight();
        CaveTroll troll = Scenes.Troll("Troll", new Vector3(3, -2, 0));
        Step();
        StepUntil(() => Animation(troll) == "Fist Attack", 600);
        StepUntil(() => Object.FindObjectOfType<Shockwave>() != null, 600);
        // When the first shockwave appears the troll is in its bash and the screen is shaking.
        Assert.Equal("Bash Attack", Animation(troll));
        Assert.True(GameCamera.Instance.IsScreenShaking());
        // The troll leaves; the player stands in the wave for its whole life
        troll.gameObject.SetActive(false);
        Shockwave wave = Object.FindObjectOfType<Shockwave>();
        player.transform.position = wave.transform.position;
        int health = player.Health;
        StepUntil(() => wave == null, 60);
        // The player stays in the wave until the wave is destroyed, yet loses bashAttack.damage
        // exactly once.
        Assert.Equal(health - troll.bashAttack.damage, player.Health);
    }

    [Fact]
    public void StoneGolemBashesShockwavesBothWaysAndStaysAsADeadBody()
    {
        PlayerActor player = Fight();
        player.GodMode = true;
        StoneGolem golem = Scenes.Golem("Golem", new Vector3(3, -2, 0));
        // Its fists done: the next attack is the bash
        Scenes.Field(golem, "attackHits", 2f);
        StepUntil(() => Object.FindObjectsOfType<MovingShockwave>().Length == 2, 1200);
        MovingShockwave[] waves = Object.FindObjectsOfType<MovingShockwave>();
        Step(3);
        Assert.Equal(-waves[0].Direction, waves[1].Direction);
        Assert.NotEqual(waves[0].transform.position.x, waves[1].transform.position.x);
        player.InstaGib = true;
        // Two units left of the golem, with Attack pressed every frame until it dies.
        player.transform.position = golem.transform.position - new Vector3(2, 0, 0);
        StepUntil(() => { Press("Attack"); return golem.IsDead; }, 120);
        Step(120);
        // 120 frames after dying, the golem's object still exists and shows its Death animation.
        Assert.True(golem != null);
        Assert.Equal("Death", Animation(golem));
    }

    [Fact]
    public void AGolemOrTrollOnThePlayersSideNearTheViewsEdgeGoesRoundToItsOtherSide()
    {
        PlayerActor player = Fight();
        player.GodMode = true;
        // The left boundary holds the camera: the player stands near the view's left edge
        GameCamera.Instance.GetComponent<CameraBoundary>().leftBoundary = -10;
        // With the camera held at -10 the view spans about -10 to 7.78 (half-width 8.89), so the
        // player at -7 is 3 units inside its left edge.
        player.transform.position = new Vector3(-7, -2, 0);
        Step(120);
        // Both start at x -9.5, between the view's left edge and the player.
        EnemyMinion[] enemies = { Scenes.Golem("Golem", new Vector3(-9.5f, -2, 0)), Scenes.Troll("Troll", new Vector3(-9.5f, -1, 0)) };
        StepUntil(() => enemies.All(e => e.transform.position.x > player.Position.x + 1), 600);
    }

    [Fact]
    public void BatFliesAtThePlayerAndHurtsIt()
    {
        PlayerActor player = Fight();
        Bat bat = Scenes.MakeBat("Bat", new Vector3(8, 1, 0));
        StepUntil(() => player.Health < 100, 600);
        // The bat is within 2 units of the player when the hit lands, and the player loses exactly
        // the bat's attack damage.
        Assert.True((bat.Position2D - player.Position2D).magnitude < 2);
        Assert.Equal(100 - bat.attack.damage, player.Health);
    }

    [Fact]
    public void BatIgnoresBashesAndDiesIntoASplatGivingItsExperience()
    {
        PlayerActor player = Fight();
        player.GodMode = true;
        player.BashUnlocked = true;
        Bat bat = Scenes.MakeBat("Bat", new Vector3(1.5f, -2, 0));
        Step();
        Press("Bash");
        Step(40);
        // The bat still has 10 health after the bash's 40 frames.
        Assert.Equal(10, bat.Health);
        // Attack is pressed every frame until a BatDeathSplat appears, and by then the bat object
        // has been destroyed.
        StepUntil(() => { Press("Attack"); return Object.FindObjectOfType<BatDeathSplat>() != null; }, 120);
        Assert.True(bat == null);
        // 2 experience make level 2
        Assert.Equal(2, player.Level);
    }

    [Fact]
    public void SpikeTrapHurtsThePlayerAndAnEnemyOnceWhenTriggeredAndAPeriodicOneCyclesByItselfHurtingAnEnemyOnIt()
    {
        PlayerActor player = Fight();
        MeleeTribesman melee = Scenes.Melee("Melee", new Vector3(2, -2, 0));
        // This trap is centred on the player and is 8 wide, so it also covers the tribesman at x
        // 2.
        SpikeTrap trap = Spikes(new Vector3(0, -2, 0), false);
        trap.damagesEnemies = true;
        MeleeTribesman walker = Scenes.Melee("Walker", new Vector3(20, -2, 0));
        SpikeTrap periodic = Spikes(new Vector3(20, -2, 0), true);
        periodic.damagesEnemies = true;
        // The periodic trap's only spike; its local height shows whether the spikes are out.
        Transform spike = periodic.spikes[0].transform;
        StepUntil(() => player.Health < 100 && melee.Health < 30 && walker.Health < 30, 60);
        // Until the spikes go in (they come out again while someone stays)
        Step(25);
        // After the extra 25 frames each of the three has lost the trap's damage exactly once.
        Assert.Equal(100 - trap.attack.damage, player.Health);
        Assert.Equal(30 - trap.attack.damage, melee.Health);
        // The periodic spike sinks to 0 and then rises above 0.4 again.
        StepUntil(() => spike.localPosition.y == 0, 60);
        StepUntil(() => spike.localPosition.y > 0.4f, 60);
    }

    // A spike trap as the forest has it, wide enough for the player and an enemy beside it
    static SpikeTrap Spikes(Vector3 position, bool periodic)
    {
        GameObject go = Scenes.Make("Spike Trap", position);
        // An 8 by 2 box with no offset spans x -4 to 4 around the trap's position.
        Scenes.Box(go, new Vector2(8, 2), Vector2.zero, true);
        SpikeTrap trap = Assets.Clips(go.AddComponent<SpikeTrap>());
        trap.attack = Scenes.Hit(5, 0);
        trap.IsPeriodic = periodic;
        trap.spikes = new[] { Scenes.Make("Spike", Vector3.zero, go.transform) };
        return trap;
    }

    [Fact]
    public void TrapHurtsAnActorStandingInItOnlyWhileActive()
    {
        Fight();
        GameObject trap = Scenes.Make("Trap", new Vector3(20, -2, 0));
        Scenes.Box(trap, new Vector2(2, 2), Vector2.zero, true);
        trap.AddComponent<Trap>().attack = Scenes.Hit(1, 0);
        // A bare Actor with a body stands inside the 2 by 2 trap box.
        Actor actor = Scenes.Body("Rock", new Vector3(20, -2, 0), Vector2.one).AddComponent<Actor>();
        Step(30);
        Assert.InRange(actor.Health, 1, 99);
        // Active for a second after it is entered
        Step(40);
        // Once 70 frames have passed since the actor entered, 30 more frames take no more health.
        int health = actor.Health;
        Step(30);
        Assert.Equal(health, actor.Health);
    }

    [Fact]
    public void HealthPickupHealsThePlayerThenGoesAfterItsCollectAnimation()
    {
        PlayerActor player = Fight();
        player.TakeDamage(Scenes.Hit(60, 0), player.transform);
        GameObject pickup = Scenes.Make("Health Pickup", new Vector3(2, -2, 0));
        Scenes.Box(pickup, Vector2.one, Vector2.zero, true);
        Scenes.Skeleton(pickup, Assets.HealthPickup);
        Assets.Clips(pickup.AddComponent<HealthPickup>());
        // The player walks once its hit is over
        Step(20);
        Input.Hold("Horizontal");
        StepUntil(() => player.Health > 40, 60);
        Input.Release("Horizontal");
        // 40 + 50 = 90: the 60 damage left 40, and the pickup heals 50 once.
        Assert.Equal(90, player.Health);
        // The pickup still exists right after healing, and it is destroyed later without a second
        // heal.
        Assert.True(pickup != null);
        StepUntil(() => pickup == null, 40);
        Assert.Equal(90, player.Health);
    }

    [Fact]
    public void StairsMakeMovingRightClimbUntilLeft()
    {
        PlayerActor player = Fight();
        GameObject stairs = Scenes.Make("Stairs", new Vector3(4, -2, 0));
        // A 3 wide box centred at x 4 spans x 2.5 to 5.5.
        Scenes.Box(stairs, new Vector2(3, 10), Vector2.zero, true);
        stairs.AddComponent<Stairs>().climbAngle = 15;
        Input.Hold("Horizontal");
        StepUntil(() => player.Position.x > 3, 60);
        Vector3 from = player.Position;
        Step(3);
        // Inside the stairs, rise over run across three frames matches tan 15° ≈ 0.268 to 2
        // decimals.
        Assert.Equal(Mathf.Tan(15 * Mathf.Deg2Rad), (player.Position.y - from.y) / (player.Position.x - from.x), 2);
        StepUntil(() => player.Position.x > 7, 60);
        from = player.Position;
        Step(3);
        Input.Release("Horizontal");
        // Past x 7, beyond the box, three more frames leave the height unchanged.
        Assert.Equal(from.y, player.Position.y);
    }

    [Fact]
    public void TerrainBreaksWhenThePlayersAttackLands()
    {
        Fight();
        GameObject boulder = Scenes.Make("Boulder", new Vector3(2, -2, 0));
        Scenes.Box(boulder, new Vector2(1.5f, 2), new Vector2(0, 1), true);
        boulder.AddComponent<Hitbox>();
        boulder.AddComponent<DestructibleTerrain>();
        Step(10);
        Assert.True(boulder != null);
        Press("Attack");
        StepUntil(() => boulder == null, 30);
    }

    [Fact]
    public void TriggerZoneTriggersOnlyForThePlayer()
    {
        Fight();
        Scenes.Melee("Melee", new Vector3(2, -2, 0));
        GameObject go = Scenes.Make("Zone", new Vector3(1, -2, 0));
        Scenes.Box(go, new Vector2(6, 4), Vector2.zero, true);
        List<string> entered = new List<string>();
        go.AddComponent<TriggerZone>().OnTrigger += (zone, collision) => entered.Add(collision.name);
        Step(5);
        // The zone covers both the player and the tribesman, yet only the Player object's name is
        // recorded.
        Assert.Equal(new[] { "Player" }, entered);
    }

    [Fact]
    public void HitboxEventsReachTheActorsHandlerButNotFromItsOwnHitboxes()
    {
        Fight();
        // A at x 20 and B at x 21, with 2 by 2 boxes, overlap by 1 unit, well away from the
        // player.
        Actor a = Scenes.MakeActor<Actor>("A", new Vector3(20, 0, 0), Assets.Bat, new Vector2(2, 2), 10);
        // A second hitbox with its own body, so that it meets the actor's first one
        Scenes.HitboxChild(a.gameObject, "Second", Vector3.zero, new Vector2(2, 2)).gameObject.AddComponent<Rigidbody2D>();
        Actor b = Scenes.MakeActor<Actor>("B", new Vector3(21, 0, 0), Assets.Bat, new Vector2(2, 2), 10);
        List<string> events = new List<string>();
        a.GetComponent<HitboxHelper>().OnHitbox += (hitbox, collision, type) => events.Add(hitbox.Name + " " + Hitbox.GetActorFromCollider(collision).name + " " + type);
        Step(2);
        b.transform.position = new Vector3(30, 0, 0);
        Step();
        // The order is Enter, Stay, then Exit, with A's two hitboxes reporting in turn for each.
        // Nothing is logged for A's two hitboxes touching each other.
        Assert.Equal(new[] { "Hitbox B Enter", "Second B Enter", "Hitbox B Stay", "Second B Stay", "Hitbox B Exit", "Second B Exit" }, events);
        Assert.Equal(b, Hitbox.GetActorFromCollider(b.GetComponent<Collider2D>()));
    }
}
