// The example host doing Unity's part: the scenes built in code (no scene files), with placeholder art.
// This file: the helpers that build objects, the scene list, the persistent objects, the menu scenes and the menus.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Spine.Unity;
using CustomAudio;

static partial class Scenes
{
    // Helpers

    public static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // worldPositionStays false keeps the new object's local values, and localPosition is
            // set after parenting, so position is relative to the parent, or a world position when
            // there is no parent.
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = position;
        return go;
    }

    public static BoxCollider2D Box(GameObject go, Vector2 size, Vector2 offset, bool trigger)
    {
        // Trigger boxes only detect overlap; the actors' ground box passes false and is solid.
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.offset = offset;
        box.isTrigger = trigger;
        return box;
    }

    // A trigger that moves on its own: projectiles and shockwaves
    public static GameObject Body(string name, Vector3 position, Vector2 size)
    {
        GameObject go = Make(name, position);
        // A trigger box of the given size centred on the object, plus a Rigidbody2D.
        Box(go, size, Vector2.zero, true);
        go.AddComponent<Rigidbody2D>();
        return go;
    }

    /// <summary>
    /// Light is the default type, so Hit(10, 15) is a light attack with 10 damage and 15 knockback.
    /// </summary>
    public static Attack Hit(int damage, float knockback, Attack.AttackType type = Attack.AttackType.Light)
    {
        Attack attack = new Attack();
        attack.damage = damage;
        attack.knockback = knockback;
        attack.type = type;
        return attack;
    }

    // Sets a serialized field that is not public, as the inspector does
    public static void Field(object target, string name, object value)
    {
        // Checks the runtime type first, then each base type up to object; the most derived
        // declaration of the name wins.
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            // Searching one level at a time with NonPublic is needed because a private field of a
            // base class is not returned when the derived type is queried.
            System.Reflection.FieldInfo f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
            // When no type in the chain declares the name, the loop ends and nothing is set, with
            // no error.
            if (f != null)
            {
                // The value must be assignable to the field's type, such as an int for maxHealth,
                // or SetValue throws.
                f.SetValue(target, value);
                return;
            }
        }
    }

    public static T Hidden<T>(T component) where T : Component
    {
        // Deactivates the whole GameObject that the component sits on, not just the component, and
        // returns the component for chaining.
        component.gameObject.SetActive(false);
        return component;
    }

    public static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static SkeletonAnimation Skeleton(GameObject owner, SkeletonDataAsset data)
    {
        // The skeleton sits on its own child named Skeleton at the owner's origin, not on the
        // owner itself.
        SkeletonAnimation skeleton = Make("Skeleton", Vector3.zero, owner.transform).AddComponent<SkeletonAnimation>();
        skeleton.skeletonDataAsset = data;
        return skeleton;
    }

    // A hitbox child that follows a bounding box of the skeleton, standing on the actor's ground
    public static Hitbox HitboxChild(GameObject owner, string name, Vector3 position, Vector2 size)
    {
        GameObject go = Make(name, position, owner.transform);
        // Offsetting the box by half its height puts its bottom edge at the child's origin: size
        // (2, 3) spans local y 0 to 3.
        Box(go, size, new Vector2(0, size.y / 2), true);
        // BoundingBoxFollower sits beside the box on the same child.
        go.AddComponent<BoundingBoxFollower>();
        return go.AddComponent<Hitbox>();
    }

    // An actor as its prefab holds it: a ground collider, a rigidbody, the hitbox helper, the skeleton and a hitbox
    public static T MakeActor<T>(string name, Vector3 position, SkeletonDataAsset data, Vector2 hitbox, int maxHealth) where T : Actor
    {
        GameObject go = Make(name, position);
        // The 1.5 by 0.5 solid box is the ground collider at the actor's feet; the hitbox child
        // below is the trigger.
        Box(go, new Vector2(1.5f, 0.5f), Vector2.zero, false);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<HitboxHelper>();
        Skeleton(go, data);
        HitboxChild(go, "Hitbox", Vector3.zero, hitbox);
        // The actor component is added last, once its collider, rigidbody, helper, skeleton and
        // hitbox child exist.
        T actor = Assets.Clips(go.AddComponent<T>());
        // maxHealth is set by reflection up the actor's type chain, so it need not be public.
        Field(actor, "maxHealth", maxHealth);
        return actor;
    }

    internal static void MenuCamera()
    {
        // Menu scenes use a fixed camera at the origin, 10 back.
        GameObject camera = Make("Main Camera", new Vector3(0, 0, -10));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<MenuCamera>();
    }

    // The scenes of the build, by name

    public static void Register()
    {
        // Each name maps to the method that builds that scene; the names must match those that
        // LoadScene and the levels asset ask for, such as Intro, and Forest in Levels.
        SceneManager.AddScene("Intro", IntroScene);
        SceneManager.AddScene("Main Menu", MainMenuScene);
        SceneManager.AddScene("Level Map", LevelMapScene);
        // The lambdas bind each cinematic's type and skeleton data, since CinematicScene takes
        // arguments.
        SceneManager.AddScene("Intro Cinematic", () => CinematicScene<IntroCinematic>("Intro Cinematic", Assets.IntroCinematic));
        SceneManager.AddScene("Forest", ForestScene);
        SceneManager.AddScene("Cyclops Boss", CyclopsScene);
        SceneManager.AddScene("Tribal Chief Boss", TribalChiefScene);
        SceneManager.AddScene("Titan Boss", TitanScene);
        SceneManager.AddScene("Outro Cinematic", () => CinematicScene<OutroCinematic>("Outro Cinematic", Assets.OutroCinematic));
        SceneManager.AddScene("Credits", CreditsScene);
    }

    // The objects kept across scenes

    public static void CreatePersistent()
    {
        GameObject game = Make("Game Controller", Vector3.zero);
        // The levels asset is built once here and handed to the game controller.
        game.AddComponent<GameController>().levelsManager = Levels();

        GameObject audio = Make("Audio Manager", Vector3.zero);
        // The sample names are the music names that the levels asset and the level map use; seven
        // loop as music, and two are short menu sounds.
        audio.AddComponent<AudioManager>().samples = new AudioSample[]
        {
            Sample("Music_Menus", "Music"), Sample("Music_Map", "Music"), Sample("Music_Intro", "Music"), Sample("Music_Forest", "Music"),
            Sample("Music_Boss", "Music"), Sample("Music_Outro", "Music"), Sample("Music_Credits", "Music"),
            Sample("MenuClick", "Menu"), Sample("MenuNavigate", "Menu")
        };

        GameObject transitioner = Make("Scene Transitioner", Vector3.zero);
        Image fadeMask = Make("Fade Mask", Vector3.zero, transitioner.transform).AddComponent<Image>();
        // The fade mask starts as fully transparent black.
        fadeMask.color = new Color(0, 0, 0, 0);
        transitioner.AddComponent<SceneTransitioner>().fadeMask = fadeMask;

        GameObject debug = Make("Debug Controller", Vector3.zero);
        debug.AddComponent<DebugController>();

        // Only these four objects are marked to survive scene loads; nothing built by the scene
        // methods is.
        foreach (GameObject go in new GameObject[] { game, audio, transitioner, debug })
        {
            Object.DontDestroyOnLoad(go);
        }
    }

    // Music loops; the menu sounds are short
    internal static AudioSample Sample(string name, string category)
    {
        AudioSample sample = new AudioSample();
        sample.name = name;
        sample.category = category;
        // Loop follows the category, so only Music samples loop.
        sample.loop = category == "Music";
        // Music clips are 30 s and the others 0.2 s, e.g. MenuClick gets 8820 samples; since Clip
        // caches by name, the first call for a name fixes its length.
        sample.clip = Assets.Clip(name, sample.loop ? 30f : 0.2f);
        return sample;
    }

    // The levels asset: each level's scenes in order, with their music
    internal static LevelsManager Levels()
    {
        LevelsManager levels = ScriptableObject.CreateInstance<LevelsManager>();
        // Each level lists scene and music pairs in play order: The Forest plays Intro Cinematic
        // with Music_Intro, then Forest with Music_Forest.
        levels.levels.Add(Level("The Forest", GameLevelType.Area, "Intro Cinematic", "Music_Intro", "Forest", "Music_Forest"));
        levels.levels.Add(Level("The Cyclops", GameLevelType.Boss, "Cyclops Boss", "Music_Boss"));
        levels.levels.Add(Level("The Tribal Chief", GameLevelType.Boss, "Tribal Chief Boss", "Music_Boss"));
        // The last level also runs the outro and the credits, each with its own music.
        levels.levels.Add(Level("The Titan", GameLevelType.Boss, "Titan Boss", "Music_Boss", "Outro Cinematic", "Music_Outro", "Credits", "Music_Credits"));
        return levels;
    }

    internal static LevelsManager.Level Level(string name, GameLevelType type, params string[] scenesAndMusic)
    {
        LevelsManager.Level level = new LevelsManager.Level();
        level.name = name;
        level.type = type;
        // Integer division pairs the strings: four give two scenes, and an odd count drops the
        // last string.
        level.targetScenes = new LevelsManager.LevelScene[scenesAndMusic.Length / 2];
        for (int i = 0; i < level.targetScenes.Length; i++)
        {
            level.targetScenes[i] = new LevelsManager.LevelScene();
            // Even indexes are scene names, and the odd index after each is its music.
            level.targetScenes[i].sceneName = scenesAndMusic[2 * i];
            level.targetScenes[i].musicName = scenesAndMusic[2 * i + 1];
        }
        return level;
    }

    // The first scene: the logo fades in and out

    internal static void IntroScene()
    {
        MenuCamera();
        GameObject intro = Make("Intro", Vector3.zero);
        IntroLoader loader = intro.AddComponent<IntroLoader>();
        loader.logoImage = Make("Logo", Vector3.zero, intro.transform).AddComponent<Image>();
        loader.logoImage.sprite = Assets.Sprite("logo");
        // The logo starts as transparent white, alpha 0.
        loader.logoImage.color = new Color(1, 1, 1, 0);
    }

    internal static void MainMenuScene()
    {
        MenuCamera();
        Transform canvas = Make("Canvas", Vector3.zero).transform;
        // The shade overlay starts hidden and is passed on to the options menu.
        GameObject shade = Hidden(Make("Shade Overlay", Vector3.zero, canvas));

        // Buttons are created in the order given, with PlayButton at row 0 and highlighted.
        MainMenuMenu main = Menu<MainMenuMenu>("MainMenuMenu", canvas, "PlayButton", "OptionsButton", "QuitButton");
        main.optionsMenu = Options(canvas, shade);

        SaveSlotMenu slots = Make("SaveSlotMenu", Vector3.zero, canvas).AddComponent<SaveSlotMenu>();
        slots.slotsContainer = Make("Slots", Vector3.zero, slots.transform);
        slots.saveDataVisualizerPrefab = Assets.SaveSlot;
        // The confirm popup is a sibling under the canvas, not a child of the slot menu; its yes
        // and no highlights sit at local (-2, -2) and (2, -2).
        slots.confirmPopupMenu = Make("ConfirmPopup", Vector3.zero, canvas).AddComponent<UIConfirmPopup>();
        slots.confirmPopupMenu.messageText = Make("Message", Vector3.zero, slots.confirmPopupMenu.transform).AddComponent<Text>();
        slots.confirmPopupMenu.yesHighlight = Make("Yes", new Vector3(-2, -2, 0), slots.confirmPopupMenu.transform);
        slots.confirmPopupMenu.noHighlight = Make("No", new Vector3(2, -2, 0), slots.confirmPopupMenu.transform);
        Hidden(slots.confirmPopupMenu);
        // The popup and the slot menu both start hidden, leaving the main menu active; Menu Input
        // takes it as its first menu.
        main.saveSlotMenu = Hidden(slots);

        Make("Menu Input", Vector3.zero).AddComponent<MenuInput>().firstMenu = main;
    }

    internal static void LevelMapScene()
    {
        MenuCamera();
        // The map's music is Music_Map, one of the samples made in CreatePersistent.
        Make("Level Music", Vector3.zero).AddComponent<LevelController>().musicName = "Music_Map";

        MenuInput input = Make("Menu Input", Vector3.zero).AddComponent<MenuInput>();

        LevelMap map = Make("Level Map", Vector3.zero).AddComponent<LevelMap>();
        // One node per level in LevelsManager.Instance's list, in the same order.
        map.nodes = new LevelMapNode[LevelsManager.Instance.levels.Count];
        for (int i = 0; i < map.nodes.Length; i++)
        {
            // The nodes step 5 apart from x -7.5 and alternate between y -1 and 1: four levels
            // give (-7.5, -1), (-2.5, 1), (2.5, -1) and (7.5, 1).
            LevelMapNode node = Make("Node " + i + " " + LevelsManager.Instance.levels[i].name, new Vector3(i * 5 - 7.5f, (i % 2) * 2 - 1, 0), map.transform).AddComponent<LevelMapNode>();
            node.highlightVisuals = Make("Highlight", Vector3.zero, node.transform);
            node.lockVisuals = Make("Lock", Vector3.zero, node.transform);
            node.checkMarkVisuals = Make("Check Mark", Vector3.zero, node.transform);
            map.nodes[i] = node;
        }

        // The indicator keeps one sprite per level type; its bubble's SpriteRenderer starts with
        // no sprite.
        map.indicator = Make("Indicator", Vector3.zero, map.transform).AddComponent<LevelMapIndicator>();
        map.indicator.areaSprite = Assets.Sprite("area");
        map.indicator.bossSprite = Assets.Sprite("boss");
        map.indicator.shopSprite = Assets.Sprite("shop");
        map.indicator.indicatorBubble = Make("Bubble", new Vector3(0, 1, 0), map.indicator.transform);
        map.indicator.indicatorBubble.AddComponent<SpriteRenderer>();
        map.indicator.indicatorShadow = Make("Shadow", Vector3.zero, map.indicator.transform);
        map.indicator.indicatorShadow.AddComponent<SpriteRenderer>().sprite = Assets.Sprite("shadow");

        Transform canvas = Make("Canvas", Vector3.zero).transform;
        GameObject shade = Hidden(Make("Shade Overlay", Vector3.zero, canvas));
        LevelMapMenu pause = Menu<LevelMapMenu>("LevelMapMenu", canvas, "ContinueButton", "OptionsButton", "QuitButton");
        pause.shadeOverlay = shade;
        pause.optionsMenu = Options(canvas, shade);

        StatsMenu stats = Make("StatsMenu", Vector3.zero, canvas).AddComponent<StatsMenu>();
        stats.playerStats = Make("Player Stats", new Vector3(0, 2, 0), stats.transform).AddComponent<Text>();
        // Three stat buttons at rows 0 to 2, with HealthStat highlighted first.
        stats.healthStat = StatButton("HealthStat", stats.transform, 0);
        stats.damageStat = StatButton("DamageStat", stats.transform, 1);
        stats.speedStat = StatButton("SpeedStat", stats.transform, 2);

        // The pause and stats menus start hidden, and Menu Input holds both.
        input.pauseMenu = Hidden(pause);
        input.statsMenu = Hidden(stats);
    }

    // Menus

    // A menu with a button per name, top to bottom, each with its highlight
    internal static T Menu<T>(string name, Transform parent, params string[] buttons) where T : UIMenu
    {
        // The button children are created before the menu component T is added, so they already
        // exist when it is.
        GameObject go = Make(name, Vector3.zero, parent);
        for (int i = 0; i < buttons.Length; i++)
        {
            // Row i puts button i one unit below the previous one.
            Button<UIButton>(buttons[i], go.transform, i);
        }
        return go.AddComponent<T>();
    }

    internal static T Button<T>(string name, Transform parent, int row) where T : UIButton
    {
        // The row becomes a negative local y, so row 2 sits at y -2.
        GameObject go = Make(name, new Vector3(0, -row, 0), parent);
        T button = go.AddComponent<T>();
        // The first control of a list starts highlighted
        button.highlight = Make("Highlight", Vector3.zero, go.transform);
        // Only row 0 starts highlighted.
        button.highlight.SetActive(row == 0);
        button.highlight.AddComponent<Image>();
        return button;
    }

    internal static StatsButton StatButton(string name, Transform parent, int row)
    {
        StatsButton button = Button<StatsButton>(name, parent, row);
        // The MAX label starts hidden; the level text is kept both as its object and as its Text.
        button.maxText = Hidden(Make("Max", Vector3.zero, button.transform));
        button.maxText.AddComponent<Text>().text = "MAX";
        button.levelTextObj = Make("Level", Vector3.zero, button.transform);
        button.levelText = button.levelTextObj.AddComponent<Text>();
        return button;
    }

    // The options menu and the three menus it opens, closed until opened
    internal static OptionsMenu Options(Transform canvas, GameObject shade)
    {
        // The options menu and its three submenus are all siblings under the canvas.
        OptionsMenu options = Menu<OptionsMenu>("OptionsMenu", canvas, "AudioButton", "ControlsButton", "CombosButton");
        options.shadeOverlay = shade;

        // The audio menu has no plain buttons, so its two sliders take rows 0 and 1, and
        // MusicSlider starts highlighted.
        AudioSettingsMenu audio = Menu<AudioSettingsMenu>("AudioSettingsMenu", canvas);
        audio.musicSlider = Button<UISlider>("MusicSlider", audio.transform, 0);
        audio.effectsSlider = Button<UISlider>("SFXSlider", audio.transform, 1);
        options.audioSettingsMenu = Hidden(audio);
        options.controlsMenu = Hidden(Menu<ControlsMenu>("ControlsMenu", canvas));
        options.combosMenu = Hidden(Menu<ComboListMenu>("ComboListMenu", canvas));
        // Returned hidden, so the caller opens it; each scene that calls this gets its own set of
        // menus.
        return Hidden(options);
    }

    // The pause menu and the rune menu of a level, opened by their buttons
    internal static void LevelMenus()
    {
        Transform canvas = Make("Canvas", Vector3.zero).transform;
        GameObject shade = Hidden(Make("Shade Overlay", Vector3.zero, canvas));
        // Four pause buttons, with ContinueButton first and highlighted.
        GamePauseMenu pause = Menu<GamePauseMenu>("GamePauseMenu", canvas, "ContinueButton", "ComboListButton", "OptionsButton", "QuitButton");
        pause.shadeOverlay = shade;
        OptionsMenu options = Options(canvas, shade);
        pause.optionsMenu = options;
        // The pause menu's combo list is the same object as the options menu's, not a second copy.
        pause.comboListMenu = options.combosMenu;

        MenuInput input = Make("Menu Input", Vector3.zero).AddComponent<MenuInput>();
        input.pauseMenu = Hidden(pause);
        // The rune menu has no buttons and starts hidden.
        input.runeMenu = Hidden(Menu<RuneMenu>("RuneMenu", canvas));
    }
}
