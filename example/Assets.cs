// The example host doing Unity's part: the assets that the scenes' inspector fields point at, built in code.
// Placeholder art: blank sprites, silent clips with a length, skeleton data with the animations and events
// that each script plays and handles, and the prefabs that the scripts instantiate.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// Builds in code the placeholder assets that the scene builders hand to components: silent audio
/// clips cached by name, blank sprites, skeleton data assets listing each animation's length and
/// timed events, and the prefab objects that scripts instantiate. Clip makes the clips, and Clips
/// fills a component's AudioClip fields by reflection, naming each clip after the declaring type
/// and field. The skeleton fields are static readonly, so their initializers run in textual order
/// before the class is first used; each chains AddAnimation calls on a fresh asset from Data.
/// LoadPrefabs must run before any scene reads AxeProjectile, Shockwave or the other prefab fields,
/// which stay null until then; within it, Shockwave is built before the orb that uses it, and the
/// orb before the initiator that holds it.
/// </summary>
static class Assets
{
    /// <summary>
    /// Shared cache for Clip, keyed by clip name; it is never cleared, so a name maps to one clip
    /// for the life of the process.
    /// </summary>
    static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    // A silent clip of that many seconds, one per name
    public static AudioClip Clip(string name, float seconds = 0.5f)
    {
        AudioClip clip;
        // A repeated name returns the cached clip unchanged and ignores the seconds passed later:
        // Clip("x", 2) after Clip("x") still yields the 0.5 s clip.
        if (!clips.TryGetValue(name, out clip))
        {
            // The sample count is seconds times the 44100 Hz rate, truncated, on one channel and
            // not streamed: the default 0.5 s gives 22050 samples, and 30 s gives 1323000.
            clip = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
            clips[name] = clip;
        }
        return clip;
    }

    // Every AudioClip field of the component gets a silent clip named after it
    public static T Clips<T>(T component) where T : Component
    {
        // Walks from the runtime type up the base chain and stops before MonoBehaviour, so fields
        // declared on MonoBehaviour and its bases are not touched.
        for (System.Type t = component.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            // DeclaredOnly makes each field show up once, at the type that declares it, so an
            // inherited field is named after its base class and, through the Clip cache, every
            // subclass shares that one clip; non-public fields are skipped.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (f.FieldType == typeof(AudioClip))
                {
                    // Overwrites whatever the field held, with a clip named
                    // DeclaringType.fieldName at the default 0.5 s.
                    f.SetValue(component, Clip(t.Name + "." + f.Name));
                }
            }
        }
        // Returns the same component, so a call can wrap AddComponent inline.
        return component;
    }

    public static Sprite Sprite(string name)
    {
        // A fresh sprite on every call; unlike Clip nothing is cached, so equal names give
        // distinct sprites.
        return new Sprite(name);
    }

    static SkeletonDataAsset Data()
    {
        // Each skeleton starts from an empty asset created at runtime; the AddAnimation calls
        // chained on it take an animation name and a length in seconds, then pairs of event name
        // and event time.
        return ScriptableObject.CreateInstance<SkeletonDataAsset>();
    }

    // The skeletons: every animation that the script plays, with the events it handles
    public static readonly SkeletonDataAsset Player = Data()
        .AddAnimation("Idle", 1f).AddAnimation("Run", 0.6f).AddAnimation("Hit", 0.3f).AddAnimation("Death", 1f)
        .AddAnimation("Light Attack", 0.4f, "AttackBegin", 0.1f, "AttackEnd", 0.25f)
        .AddAnimation("Heavy Attack", 0.6f, "AttackBegin", 0.2f, "AttackEnd", 0.4f)
        .AddAnimation("Bash Attack", 0.6f, "AttackBegin", 0.2f, "AttackEnd", 0.4f)
        .AddAnimation("Spin Attack", 0.7f, "AttackBegin", 0.2f, "AttackEnd", 0.5f)
        .AddAnimation("Ground Slam", 0.8f, "AttackBegin", 0.3f, "AttackEnd", 0.6f);

    /// <summary>
    /// The two attack names here are the ones Melee in the level builder assigns as
    /// attackAnimationNames; the sound event falls between AttackBegin and AttackEnd, e.g. Attack
    /// Swing fires at 0.2, 0.25 and 0.4 s of 0.6 s.
    /// </summary>
    public static readonly SkeletonDataAsset MeleeTribesman = Data()
        .AddAnimation("Idle", 1f).AddAnimation("Run", 0.6f).AddAnimation("Hit", 0.3f).AddAnimation("Death", 0.8f)
        .AddAnimation("Attack Swing", 0.6f, "AttackBegin", 0.2f, "SoundEvent - SwipeAttack", 0.25f, "AttackEnd", 0.4f)
        .AddAnimation("Attack Stab", 0.5f, "AttackBegin", 0.15f, "SoundEvent - SwipeAttack", 0.2f, "AttackEnd", 0.35f);

    /// <summary>
    /// The ranged attack carries a CreateProjectile event at 0.4 s, between its begin at 0.2 and
    /// its end at 0.6.
    /// </summary>
    public static readonly SkeletonDataAsset RangedTribesman = Data()
        .AddAnimation("Idle", 1f).AddAnimation("Run", 0.6f).AddAnimation("Hit", 0.3f).AddAnimation("Death", 0.8f)
        .AddAnimation("Attack Ranged", 0.8f, "AttackBegin", 0.2f, "SoundEvent - SwipeAttack", 0.3f, "CreateProjectile", 0.4f, "AttackEnd", 0.6f);

    /// <summary>
    /// Both brutes share one animation set from Brute; only the golem's Run and Death carry events.
    /// </summary>
    public static readonly SkeletonDataAsset CaveTroll = Brute(false);
    public static readonly SkeletonDataAsset StoneGolem = Brute(true);

    static SkeletonDataAsset Brute(bool golem)
    {
        return Data()
            .AddAnimation("Idle", 1f).AddAnimation("Hit", 0.3f).AddAnimation("Hit Color", 0.2f)
            .AddAnimation("Run", 0.8f, golem ? new object[] { "Footstep", 0.2f, "Footstep", 0.6f } : new object[0])
            .AddAnimation("Death", 1f, golem ? new object[] { "DeathHitFloor", 0.7f } : new object[0])
            .AddAnimation("Fist Attack", 0.8f, "AttackBegin", 0.3f, "SoundEvent - SwipeAttack", 0.35f, "AttackEnd", 0.5f)
            .AddAnimation("Bash Attack", 1f, "AttackBegin", 0.4f, "BashHitFloor", 0.5f, "AttackEnd", 0.7f);
    }

    public static readonly SkeletonDataAsset Bat = Data()
        .AddAnimation("Idle", 0.5f, "SoundEvent - WingFlap", 0.1f).AddAnimation("Hit", 0.2f);

    /// <summary>
    /// The Cyclops attacks all begin at 0.05 s, and their hit events come later as the animation
    /// lengthens: fist at 0.45, club at 0.6 and bash at 0.8.
    /// </summary>
    public static readonly SkeletonDataAsset Cyclops = Data()
        .AddAnimation("Idle", 1f).AddAnimation("Run", 0.8f, "Footstep", 0.2f, "Footstep", 0.6f)
        .AddAnimation("Hit", 0.3f).AddAnimation("Hit Color", 0.2f).AddAnimation("Death", 1.5f, "DeathHitFloor", 1f)
        .AddAnimation("Fist Attack", 1f, "AttackBegin", 0.05f, "SoundEvent - SwipeAttack", 0.45f, "AttackEnd", 0.6f)
        .AddAnimation("Club Attack", 1.2f, "AttackBegin", 0.05f, "ClubHitFloor", 0.6f, "AttackEnd", 0.8f)
        .AddAnimation("Bash Attack", 1.5f, "AttackBegin", 0.05f, "BashHitFloor", 0.8f, "AttackEnd", 1f);

    public static readonly SkeletonDataAsset TribalChief = Data()
        .AddAnimation("Idle", 1f).AddAnimation("Run", 0.8f, "Footstep", 0.2f, "Footstep", 0.6f)
        .AddAnimation("Hit", 0.3f).AddAnimation("Death", 1.5f, "DeathHitFloor", 1f).AddAnimation("Dash", 0.4f)
        .AddAnimation("Axe Attack", 1f, "AttackBegin", 0.05f, "SoundEvent - SwipeAttack", 0.45f, "AttackEnd", 0.6f)
        .AddAnimation("Bash Attack", 1.2f, "AttackBegin", 0.05f, "BashHitFloor", 0.6f, "AttackEnd", 0.8f);

    /// <summary>
    /// The Titan has no Run or plain Hit animation and splits its hit reactions by arm; its Spawn
    /// events run from 0 to 1.5 s of 1.6, with screen shake begun at 0.1 and ended at 1.4.
    /// </summary>
    public static readonly SkeletonDataAsset Titan = Data()
        .AddAnimation("Idle", 1f).AddAnimation("AttackOrb Idle", 1f).AddAnimation("DeathShake", 0.3f)
        .AddAnimation("Spawn", 1.6f, "SoundEvent - SpawnRumble", 0f, "BeginScreenShake", 0.1f, "ArmsBehind", 0.2f,
            "SoundEvent - SpawnArmsBash", 1f, "ScreenShake", 1f, "ArmsOver", 1.2f, "EndScreenShake", 1.4f, "SpawnFinish", 1.5f)
        .AddAnimation("Fist Attack Left", 1f, "AttackBegin", 0.3f, "SoundEvent - SwipeAttack", 0.35f, "FistHitFloor", 0.5f, "AttackEnd", 0.6f)
        .AddAnimation("Fist Attack Right", 1f, "AttackBegin", 0.3f, "SoundEvent - SwipeAttack", 0.35f, "FistHitFloor", 0.5f, "AttackEnd", 0.6f)
        .AddAnimation("Bash Attack", 0.8f, "AttackBegin", 0.2f, "BashHitFloor", 0.4f, "AttackEnd", 0.5f)
        .AddAnimation("Stone Attack Setup", 0.5f, "SoundEvent - OrbCharge", 0.1f)
        .AddAnimation("Stone Attack Shooting", 0.6f).AddAnimation("Stone Attack Reset", 0.5f)
        .AddAnimation("Hit Left Arm", 0.2f).AddAnimation("Hit Right Arm", 0.2f)
        .AddAnimation("Death", 2f, "StartDeathShake", 0f, "SoundEvent - DeathRumble", 0.1f, "BeginScreenShake", 0.2f, "EndScreenShake", 1.8f);

    public static readonly SkeletonDataAsset HealthPickup = Data().AddAnimation("Idle", 1f).AddAnimation("Collect", 0.4f);

    /// <summary>
    /// Both cinematics use one 8 s animation named Animation, with sound events spread along it and
    /// Finish at 7.5 s, before its end.
    /// </summary>
    public static readonly SkeletonDataAsset IntroCinematic = Data()
        .AddAnimation("Animation", 8f, "Sound - ScaryAmbience", 0.2f, "Sound - SwooshIn", 1f, "Sound - TinySwoosh", 1.8f,
            "Sound - LockRattle", 2.6f, "Sound - Pop", 3.4f, "Sound - Sword Swing Swoosh", 4.2f, "Sound - HolySound", 5f,
            "Sound - Swoosh Out", 6.5f, "Finish", 7.5f);

    public static readonly SkeletonDataAsset OutroCinematic = Data()
        .AddAnimation("Animation", 8f, "Sound - RuneInsert", 0.5f, "Sound - GateStoneFadeIn", 1.5f, "Sound - RumbleOuterGate", 2.5f,
            "Sound - RumbleInnerGate", 3.5f, "Sound - RumbleDoorDrop", 4.5f, "Sound - SwordSwoosh", 5.5f, "Sound - HolySound", 6.5f,
            "Finish", 7.5f);

    // The prefabs that the scripts instantiate: assets outside the scenes
    public static GameObject AxeProjectile, Shockwave, MovingShockwave, BatDeathSplat, DustTrail, TitanOrbInitiator, SaveSlot;

    public static void LoadPrefabs()
    {
        // Body gives the axe a 1 by 1 trigger and a Rigidbody2D; its attack deals 5 damage with
        // knockback 20.
        AxeProjectile = Scenes.Body("Axe Projectile", Vector3.zero, new Vector2(1, 1));
        AxeProjectile axe = AxeProjectile.AddComponent<AxeProjectile>();
        axe.attack = Scenes.Hit(5, 20);
        // The axe's sprite lives on a Visual child at the root's origin.
        axe.visualObject = Scenes.Make("Visual", Vector3.zero, AxeProjectile.transform);
        axe.visualObject.AddComponent<SpriteRenderer>().sprite = Sprite("axe");
        Host.Prefab(AxeProjectile);

        // Shockwave must exist before the orb below, which takes it as its impact prefab; it is 4
        // wide, while the moving shockwave is 2.
        Shockwave = Host.Prefab(Scenes.Body("Shockwave", Vector3.zero, new Vector2(4, 1)));
        Shockwave.AddComponent<Shockwave>();
        MovingShockwave = Host.Prefab(Scenes.Body("Moving Shockwave", Vector3.zero, new Vector2(2, 1)));
        MovingShockwave.AddComponent<MovingShockwave>();

        BatDeathSplat = Host.Prefab(new GameObject("Bat Death Splat"));
        BatDeathSplat.AddComponent<SpriteRenderer>().sprite = Sprite("bat splat");
        BatDeathSplat.AddComponent<BatDeathSplat>();

        DustTrail = Host.Prefab(new GameObject("Dust Trail"));
        DustTrail.AddComponent<SpriteRenderer>().sprite = Sprite("dust");
        DustTrail.AddComponent<DustTrail>();

        // The titan's orb flies up, then falls on the player's spot with a target shown below it
        GameObject orb = Host.Prefab(new GameObject("Titan Orb"));
        // Clips fills the orb script's AudioClip fields with silent clips.
        TitanBossOrb orbScript = Clips(orb.AddComponent<TitanBossOrb>());
        orbScript.orbObject = Scenes.Make("Orb", Vector3.zero, orb.transform);
        orbScript.orbObject.AddComponent<SpriteRenderer>().sprite = Sprite("orb");
        orbScript.impactPrefab = Shockwave;
        Scenes.Make("Falling Target", Vector3.zero, orb.transform).AddComponent<FallingTarget>();
        TitanOrbInitiator = Host.Prefab(new GameObject("Titan Orb Initiator"));
        // The initiator holds the orb object, so the orb is fully set up before this line.
        TitanOrbInitiator.AddComponent<TitanBossOrbInitiator>().orbPrefab = orb;

        SaveSlot = Host.Prefab(new GameObject("Save Slot"));
        SaveDataVisualizer visualizer = SaveSlot.AddComponent<SaveDataVisualizer>();
        visualizer.label = Scenes.Make("Label", Vector3.zero, SaveSlot.transform).AddComponent<Text>();
        // Each slot shows its text on a Label child and starts with its highlight inactive; the
        // Image goes on the highlight after it is hidden.
        visualizer.highlight = Scenes.Hidden(Scenes.Make("Highlight", Vector3.zero, SaveSlot.transform));
        visualizer.highlight.AddComponent<Image>();
    }
}
