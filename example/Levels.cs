// The example host doing Unity's part: the scenes built in code (no scene files), with placeholder art.
// This file: the levels' scenes (the forest, the three bosses), the cinematics and the credits.
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine.Unity.Modules;

static partial class Scenes
{
    // The parts of every level: the camera within the level's boundaries, the menus, the player

    internal static void LevelBase(float left, float right, float playerX)
    {
        // The camera starts at the player's start x and at z -10, in front of the z 0 plane the
        // level objects use.
        GameObject camera = Make("Main Camera", new Vector3(playerX, 0, -10));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        CameraBoundary boundary = camera.AddComponent<CameraBoundary>();
        boundary.leftBoundary = left;
        boundary.rightBoundary = right;
        // Each boundary list gets a single vertex, both at the left edge, 5 below and 5 above the
        // centre line.
        boundary.bottomVertices.Add(new Vector2(left, -5));
        boundary.topVertices.Add(new Vector2(left, 5));
        camera.AddComponent<GameCamera>().maximumShake = 0.5f;

        // After the camera come a canvas with the pause and rune menus, a Menu Input object and
        // finally the player.
        LevelMenus();
        // The player stands at y -2, the same row as the boulder, stairs and pickup in the forest.
        MakePlayer(new Vector3(playerX, -2, 0));
    }

    internal static PlayerActor MakePlayer(Vector3 position)
    {
        // Hitbox 5 by 3 and 100 maximum health, both set through MakeActor.
        PlayerActor player = MakeActor<PlayerActor>("Player", position, Assets.Player, new Vector2(5, 3), 100);
        player.tag = "Player";
        player.lightAttack = Hit(10, 15);
        player.heavyAttack = Hit(20, 30, Attack.AttackType.Heavy);
        player.bashAttack = Hit(15, 20, Attack.AttackType.Bash);
        // Each combo names an animation that Assets.Player defines, and hits harder than the
        // single heavy attack (20 damage, 30 knockback): 30/40 for the spin and 35/50 for the
        // slam.
        player.combos.Add(Combo("LightLightHeavy", Hit(30, 40, Attack.AttackType.Heavy), "Spin Attack"));
        player.combos.Add(Combo("HeavyHeavy", Hit(35, 50, Attack.AttackType.Heavy), "Ground Slam"));
        // Only xMin, xMax and yMax are set; yMin keeps whatever the field held.
        player.visualBounds.xMin = -1;
        player.visualBounds.xMax = 1;
        player.visualBounds.yMax = 3;
        return player;
    }

    internal static PlayerActor.Combo Combo(string comboString, Attack attack, string animationName)
    {
        // Fills a PlayerActor.Combo from its three fields; comboString is the sequence text, such
        // as LightLightHeavy.
        PlayerActor.Combo combo = new PlayerActor.Combo();
        combo.comboString = comboString;
        combo.attack = attack;
        combo.animationName = animationName;
        return combo;
    }

    // An arena: its enemies sleep until the player crosses its trigger zone, the camera is held within 10 of its centre
    internal static Arena MakeArena(string name, float x, float triggerOffset, bool endsLevel, params Enemy[] enemies)
    {
        GameObject go = Make(name, new Vector3(x, 0, 0));
        // The trigger zone is a child, so triggerOffset is relative to the arena: Arena 1 at x 20
        // with offset -4 puts the zone at world x 16, a 2 by 20 trigger spanning x 15 to 17.
        GameObject zone = Make("Trigger Zone", new Vector3(triggerOffset, 0, 0), go.transform);
        Box(zone, new Vector2(2, 20), Vector2.zero, true);

        // Shown by the debug toolbar's Debug Visuals
        go.AddComponent<DebugVisuals>();
        Make("Arena Bounds", Vector3.zero, go.transform).AddComponent<SpriteRenderer>().sprite = Assets.Sprite("arena bounds");

        Arena arena = go.AddComponent<Arena>();
        arena.triggerZone = zone.AddComponent<TriggerZone>();
        arena.enemies = enemies;
        arena.restriction = new CameraAreaRestriction(-10, 10);
        arena.endsLevel = endsLevel;
        // The enemies are built as the caller's arguments before this call, as root objects at
        // world positions rather than children of the arena; each is deactivated here.
        foreach (Enemy enemy in enemies)
        {
            enemy.gameObject.SetActive(false);
        }
        return arena;
    }

    // Enemies

    internal static T Minion<T>(string name, Vector3 position, SkeletonDataAsset data, int health, float speed, int experience) where T : EnemyMinion
    {
        // Every minion gets a 2 by 3 hitbox; health goes to maxHealth through MakeActor, while
        // speed and experience go onto the EnemyMinion fields.
        T minion = MakeActor<T>(name, position, data, new Vector2(2, 3), health);
        minion.moveSpeed = speed;
        minion.experienceWorth = experience;
        return minion;
    }

    internal static MeleeTribesman Melee(string name, Vector3 position)
    {
        // Melee tribesman: 30 health, speed 6, worth 3 experience; its attack names must match the
        // two attack animations of the MeleeTribesman skeleton.
        MeleeTribesman melee = Minion<MeleeTribesman>(name, position, Assets.MeleeTribesman, 30, 6, 3);
        melee.attackAnimationNames = new string[] { "Attack Swing", "Attack Stab" };
        melee.attack = Hit(4, 20);
        return melee;
    }

    internal static RangedTribesman Ranged(string name, Vector3 position)
    {
        // Ranged tribesman: 20 health, speed 5, 3 experience. Its projectile is the Axe Projectile
        // prefab, so Assets.LoadPrefabs must have run before this, or the field gets null.
        RangedTribesman ranged = Minion<RangedTribesman>(name, position, Assets.RangedTribesman, 20, 5, 3);
        ranged.projectile = Assets.AxeProjectile;
        // The attack bone follower sits at local (0.8, 1.5) on the tribesman.
        ranged.attackBoneFollower = Make("Attack Bone", new Vector3(0.8f, 1.5f, 0), ranged.transform).AddComponent<BoneFollower>();
        return ranged;
    }

    internal static CaveTroll Troll(string name, Vector3 position)
    {
        // Troll and golem share 60 health and 6 experience; the golem is slower (3 against 4) and
        // also takes the moving shockwave.
        CaveTroll troll = Minion<CaveTroll>(name, position, Assets.CaveTroll, 60, 4, 6);
        troll.fistAttack = Hit(6, 20);
        troll.bashAttack = Hit(8, 30, Attack.AttackType.Bash);
        troll.bashShockwaveObject = Assets.Shockwave;
        return troll;
    }

    internal static StoneGolem Golem(string name, Vector3 position)
    {
        StoneGolem golem = Minion<StoneGolem>(name, position, Assets.StoneGolem, 60, 3, 6);
        golem.fistAttack = Hit(6, 20);
        golem.bashAttack = Hit(8, 30, Attack.AttackType.Bash);
        golem.bashShockwavePrefab = Assets.Shockwave;
        golem.movingShockwavePrefab = Assets.MovingShockwave;
        return golem;
    }

    internal static Bat MakeBat(string name, Vector3 position)
    {
        // Bat: 10 health, speed 8, 2 experience; its splat prefab comes from LoadPrefabs.
        Bat bat = Minion<Bat>(name, position, Assets.Bat, 10, 8, 2);
        bat.attack = Hit(2, 15);
        bat.deathSplatPrefab = Assets.BatDeathSplat;
        return bat;
    }

    // A spike trap that hurts enemies too, with three spikes
    internal static SpikeTrap MakeSpikeTrap(string name, Vector3 position)
    {
        GameObject spikes = Make(name, position);
        // A 2 by 1 trigger centred on the trap.
        Box(spikes, new Vector2(2, 1), Vector2.zero, true);
        SpikeTrap spikeTrap = Assets.Clips(spikes.AddComponent<SpikeTrap>());
        spikeTrap.attack = Hit(5, 20);
        spikeTrap.damagesEnemies = true;
        spikeTrap.spikes = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // The spikes spread across the trap: i = 0, 1 and 2 give local x -0.6, 0 and 0.6, all
            // at y -0.5.
            spikeTrap.spikes[i] = Make("Spike " + i, new Vector3(i * 0.6f - 0.6f, -0.5f, 0), spikes.transform);
            spikeTrap.spikes[i].AddComponent<SpriteRenderer>().sprite = Assets.Sprite("spike");
        }
        return spikeTrap;
    }

    // The gameplay level: three arenas with every minion kind, the traps, a health pickup, stairs and a boulder between them

    internal static void ForestScene()
    {
        // The camera bounds run from -10 to 100, which covers the last arena's centre at 80 plus
        // its 10 either side.
        LevelBase(-10, 100, 0);

        // Arena 1's ranged tribesman waits at x 13, left of the trigger zone at x 16, while the
        // melee pair stand right of it.
        MakeArena("Arena 1", 20, -4, false,
            Melee("Melee Tribesman 1", new Vector3(26, -1, 0)), Melee("Melee Tribesman 2", new Vector3(27, -3, 0)),
            Ranged("Ranged Tribesman 1", new Vector3(13, -2, 0)));

        // Inside arena 1, where its tribesmen walk to reach the player, one that comes up by itself
        MakeSpikeTrap("Periodic Spike Trap", new Vector3(23, -2, 0)).IsPeriodic = true;
        MakeSpikeTrap("Spike Trap", new Vector3(33, -2, 0));

        // A boulder the player's attacks break: a hitbox of its own
        GameObject boulder = Make("Boulder", new Vector3(37, -2, 0));
        // Offset (0, 1) with height 2 puts the box's bottom edge at the boulder's origin, so it
        // spans y -2 to 0.
        Box(boulder, new Vector2(1.5f, 2), new Vector2(0, 1), true);
        boulder.AddComponent<Hitbox>();
        boulder.AddComponent<DestructibleTerrain>();

        GameObject stairs = Make("Stairs", new Vector3(41, -2, 0));
        Box(stairs, new Vector2(3, 10), Vector2.zero, true);
        // A 3 by 10 trigger centred at (41, -2), spanning y -7 to 3.
        stairs.AddComponent<Stairs>().climbAngle = 15;

        // Bat 2 at x 44 sits left of Arena 2's trigger at 46, as the ranged tribesman does in
        // Arena 1.
        MakeArena("Arena 2", 50, -4, false,
            Troll("Cave Troll", new Vector3(56, -2, 0)), MakeBat("Bat 1", new Vector3(57, 0, 0)), MakeBat("Bat 2", new Vector3(44, -1, 0)));

        GameObject pickup = Make("Health Pickup", new Vector3(62, -2, 0));
        Box(pickup, new Vector2(1, 1), Vector2.zero, true);
        // The pickup's skeleton is a child named Skeleton, and its AudioClip fields get silent
        // clips.
        Skeleton(pickup, Assets.HealthPickup);
        Assets.Clips(pickup.AddComponent<HealthPickup>());

        // Off the path, below it
        GameObject trap = Make("Trap", new Vector3(66, -4.5f, 0));
        Box(trap, new Vector2(1.5f, 1), Vector2.zero, true);
        trap.AddComponent<Trap>().attack = Hit(2, 20);

        // Only this last arena ends the level.
        MakeArena("Arena 3", 80, -4, true,
            Golem("Stone Golem", new Vector3(86, -2, 0)), Ranged("Ranged Tribesman 2", new Vector3(88, -2, 0)));
    }

    // The bosses, each in an arena that ends its level

    internal static void CyclopsScene()
    {
        // The boss levels all start the player at x -5 within bounds -20 to 20; with the arena at
        // 0 and trigger offset -5, the 2-wide zone spans x -6 to -4, so the player starts inside
        // it.
        LevelBase(-20, 20, -5);
        // Cyclops: 5 by 5 hitbox and 150 health.
        CyclopsBoss cyclops = MakeActor<CyclopsBoss>("Cyclops", new Vector3(5, -2, 0), Assets.Cyclops, new Vector2(5, 5), 150);
        // The collision points are stored as GameObjects, though each carries a BoneFollower; they
        // sit at local x 4 and 2.
        cyclops.clubCollisionPoint = Make("Club Point", new Vector3(4, 0, 0), cyclops.transform).AddComponent<BoneFollower>().gameObject;
        cyclops.bashCollisionPoint = Make("Bash Point", new Vector3(2, 0, 0), cyclops.transform).AddComponent<BoneFollower>().gameObject;
        cyclops.shockwaveObject = Assets.Shockwave;
        cyclops.movingShockwaveObject = Assets.MovingShockwave;
        cyclops.fistAttack = Hit(8, 20);
        cyclops.clubAttack = Hit(6, 30);
        cyclops.bashAttack = Hit(8, 30, Attack.AttackType.Bash);
        cyclops.moveSpeed = 5;
        cyclops.experienceWorth = 20;
        MakeArena("Cyclops Arena", 0, -5, true, cyclops);
    }

    internal static void TribalChiefScene()
    {
        LevelBase(-20, 20, -5);
        // Tribal chief: 4 by 4 hitbox and 150 health; its dash range of -8 to 8 lies within the
        // camera bounds of -20 to 20.
        TribalChiefBoss chief = MakeActor<TribalChiefBoss>("Tribal Chief", new Vector3(5, -2, 0), Assets.TribalChief, new Vector2(4, 4), 150);
        chief.axeAttack = Hit(8, 20);
        chief.bashAttack = Hit(10, 30, Attack.AttackType.Bash);
        chief.bashShockwaveObject = Assets.Shockwave;
        chief.dashAttack = Hit(6, 30);
        chief.dashDustTrail = Assets.DustTrail;
        chief.dashMinPos = -8;
        chief.dashMaxPos = 8;
        chief.moveSpeed = 5;
        chief.experienceWorth = 20;
        MakeArena("Tribal Chief Arena", 0, -5, true, chief);
    }

    internal static void TitanScene()
    {
        LevelBase(-20, 20, -5);
        // Titan: 3 by 6 hitbox and 100 health, less than the other bosses' 150; no moveSpeed is
        // set.
        TitanBoss titan = MakeActor<TitanBoss>("Titan", new Vector3(3, -1.5f, 0), Assets.Titan, new Vector2(3, 6), 100);
        // Each parts renderer gets a MeshRenderer on the same child object.
        titan.bodyRenderer = Make("Body Renderer", Vector3.zero, titan.transform).AddComponent<SkeletonPartsRenderer>();
        titan.bodyRenderer.gameObject.AddComponent<MeshRenderer>();
        titan.armsRenderer = Make("Arms Renderer", Vector3.zero, titan.transform).AddComponent<SkeletonPartsRenderer>();
        titan.armsRenderer.gameObject.AddComponent<MeshRenderer>();
        // The arm hitboxes stand on their own ground at local y -0.5, 3 wide and 4 tall, one at
        // each side at x ±3; the hit points below share those positions.
        titan.leftArmHitbox = HitboxChild(titan.gameObject, "Left Arm", new Vector3(-3, -0.5f, 0), new Vector2(3, 4));
        titan.rightArmHitbox = HitboxChild(titan.gameObject, "Right Arm", new Vector3(3, -0.5f, 0), new Vector2(3, 4));
        titan.leftHitPoint = Make("Left Hit Point", new Vector3(-3, -0.5f, 0), titan.transform);
        titan.rightHitPoint = Make("Right Hit Point", new Vector3(3, -0.5f, 0), titan.transform);
        titan.bashPoint = Make("Bash Point", new Vector3(0, -0.5f, 0), titan.transform);
        // The orb spawn point is 4 above the titan's origin.
        titan.orbSpawnPoint = Make("Orb Spawn Point", new Vector3(0, 4, 0), titan.transform);
        titan.fistShockwavePrefab = Assets.Shockwave;
        titan.bashShockwavePrefab = Assets.Shockwave;
        titan.movingShockwavePrefab = Assets.MovingShockwave;
        titan.orbInitiatorPrefab = Assets.TitanOrbInitiator;
        titan.fistAttack = Hit(8, 20);
        titan.bashShockwaveAttack = Hit(6, 20, Attack.AttackType.Bash);
        titan.bashShardsAttack = Hit(4, 20);
        titan.fallingStoneAttack = Hit(3, 20);
        titan.experienceWorth = 20;
        MakeArena("Titan Arena", 0, -5, true, titan);
    }

    // Cinematics: a skeleton whose "Animation" keys the sound events and "Finish"

    internal static void CinematicScene<T>(string name, SkeletonDataAsset data) where T : Cinematic
    {
        // The name is used for the root object and, through Register, for the scene itself.
        GameObject go = Make(name, Vector3.zero);
        Skeleton(go, data);
        // T is added after the skeleton child exists; Clips gives its AudioClip fields silent
        // clips.
        T cinematic = Assets.Clips(go.AddComponent<T>());
        // The skip key starts hidden at local (7, -4).
        cinematic.skipKey = Hidden(Make("Skip Key", new Vector3(7, -4, 0), go.transform));
    }

    // The credits scroll up until the ending text reaches the middle of the screen
    internal static void CreditsScene()
    {
        GameObject go = Make("Credits", Vector3.zero);
        // The scrolling text starts 6 below the root, and the ending text 30 below.
        Make("Credits Text", new Vector3(0, -6, 0), go.transform).AddComponent<Text>().text = "A beat-'em-up\nThanks for playing";
        Credits credits = go.AddComponent<Credits>();
        credits.skipKey = Hidden(Make("Skip Key", new Vector3(7, -4, 0), go.transform));
        // Only the ending text's transform is stored; that object holds no components of its own.
        credits.endingText = Make("Ending Text", new Vector3(0, -30, 0), go.transform).transform;
    }
}
