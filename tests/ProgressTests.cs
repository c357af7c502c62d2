/*
 * Tests of progress through the game: the level map's nodes and focus, arenas that wake enemies
 * and hold the camera, finishing levels and what the save keeps, each level's scenes and music,
 * the cinematics and credits with their skip key, and the debug toolbar. Most tests make slot 0
 * the active save, start a level through LevelsManager, and wait with Arrive until both the scene
 * and its transition have finished, because input and music change only once a scene has faded in.
 * Playing, Nodes, Focused and Bubble read the audio manager's sources and the map's visuals, which
 * every check is made against.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ProgressTests : World
{
    static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    // The clips that the audio manager's sources are playing, the looping ones (music) or the others
    static string[] Playing(bool music)
    {
        // A source counts only while it plays, and its loop flag sorts it into music or the rest.
        return CustomAudio.AudioManager.Instance.GetComponents<AudioSource>().Where(s => s.isPlaying && s.loop == music).Select(s => s.clip.name).ToArray();
    }

    // Runs the transition under way, or the one about to start, to its end in that scene
    static void Arrive(string scene)
    {
        // Returns at once when the scene is already active and nothing is transitioning, and fails
        // after 300 frames.
        StepUntil(() => Scene() == scene && !SceneTransitioner.IsTransitioning(), 300);
    }

    static LevelMapNode[] Nodes()
    {
        return Find<LevelMap>().nodes;
    }

    static string Bubble()
    {
        return Find<LevelMapIndicator>().indicatorBubble.GetComponent<SpriteRenderer>().sprite.name;
    }

    static int Focused()
    {
        // The focused node is the one whose highlight is shown, or -1 when none is.
        return System.Array.FindIndex(Nodes(), n => n.highlightVisuals.activeSelf);
    }

    static void Kill(Enemy enemy)
    {
        // 1000 damage through the normal damage path, with the player as its source.
        enemy.TakeDamage(Scenes.Hit(1000, 0), PlayerActor.Instance.transform);
    }

    [Fact]
    public void TheMapFocusesOnlyUnlockedNodesShowsCompletedOnesAndSelectPlaysTheFocusedLevel()
    {
        SaveDataManager.CreateSaveSlot(0, true);
        // Only level 2 is completed, so the arrays below show node 1 locked, node 2 with its check
        // mark, and nodes 0, 2 and 3 unlocked.
        SaveDataManager.ActiveSave.completedLevels.Add(2);
        Load("Level Map");
        LevelMapNode[] nodes = Nodes();
        Assert.Equal(new[] { true, false, true, true }, nodes.Select(n => n.Unlocked));
        Assert.Equal(new[] { false, false, true, false }, nodes.Select(n => n.checkMarkVisuals.activeSelf));
        Assert.Equal(new[] { false, true, false, false }, nodes.Select(n => n.lockVisuals.activeSelf));
        Assert.Equal((0, "area"), (Focused(), Bubble()));

        // The locked Cyclops is stepped over, and the focus stops at the last node
        Press("M_Right");
        // One press goes from node 0 to node 2, and the bubble changes to the boss sprite.
        Assert.Equal((2, "boss"), (Focused(), Bubble()));
        Press("M_Right");
        // A press at node 3 leaves the focus there.
        Press("M_Right");
        Assert.Equal(3, Focused());
        Press("M_Left");
        Assert.Equal(2, Focused());

        // While the map's menu is open the map takes no input, nor the Select that closes it (Continue)
        Press("M_Menu");
        Assert.IsType<LevelMapMenu>(UIMenu.Top);
        // Neither press reaches the map.
        Press("M_Left");
        Press("M_Select");
        Step(2);
        Assert.Equal(2, Focused());
        // The Select closed the menu without starting the focused level.
        Assert.False(SceneTransitioner.IsTransitioning());

        Press("M_Select");
        Arrive("Tribal Chief Boss");
        // The choice is written to disk, not only to the active save.
        Assert.Equal(2, SaveDataManager.LoadAllSaveSlots()[0].lastLevelIndex);
    }

    [Fact]
    public void WalkingIntoAnArenaWakesItsEnemiesAndHoldsTheCameraUntilTheyAreDead()
    {
        // Set by hand because Forest is loaded directly rather than through PlayLevel.
        LevelsManager.Instance.currentLevel = LevelsManager.Instance.levels[0];
        Load("Forest");
        PlayerActor.Instance.GodMode = true;
        Arena arena = Find<Arena>("Arena 1");
        Transform camera = Find<GameCamera>().transform;
        // The arena's enemies stay inactive until the player walks in.
        Assert.All(arena.enemies, e => Assert.False(e.gameObject.activeSelf));

        // Arena 1 holds the camera within 10 of x = 20: its view (8.9 either side) stops at 21.1
        Hold("Horizontal", 150);
        Assert.All(arena.enemies, e => Assert.True(e.gameObject.activeSelf));
        Assert.InRange(camera.position.x, 20, 21.2f);
        Assert.InRange(PlayerActor.Instance.transform.position.x, 20, 30);

        // With two of the three enemies dead, the camera is still held.
        foreach (Enemy enemy in arena.enemies.Take(2))
        {
            Kill(enemy);
        }
        Hold("Horizontal", 60);
        Assert.InRange(camera.position.x, 20, 21.2f);

        Kill(arena.enemies[2]);
        Hold("Horizontal", 60);
        Assert.True(camera.position.x > 22, "the camera follows on once the arena is cleared");
        Assert.Equal("Forest", Scene());
    }

    [Fact]
    public void ClearingTheArenaThatEndsALevelCompletesItUnlocksTheNextSavesTheStatsAndReturnsToTheMap()
    {
        SaveDataManager.CreateSaveSlot(0, true);
        // Starts the level's first scene with a transition, which Arrive waits out.
        LevelsManager.Instance.PlayLevel(1);
        Arrive("Cyclops Boss");
        Kill(Find<CyclopsBoss>());
        // Killing the boss clears the arena that ends the level, and that starts the transition
        // back to the map.
        StepUntil(() => SceneTransitioner.IsTransitioning());
        (int, int) stats = (PlayerActor.Instance.Level, PlayerActor.Instance.Experience);
        // The kill's experience makes the stats differ from a fresh save's (1, 0).
        Assert.NotEqual((1, 0), stats);

        Arrive("Level Map");
        Step();
        // Read back from disk to show the completion was saved.
        SaveData saved = SaveDataManager.LoadAllSaveSlots()[0];
        Assert.Equal(new[] { 1 }, saved.completedLevels);
        // The last level index moves on to the level that was just unlocked.
        Assert.Equal(2, saved.lastLevelIndex);
        Assert.Equal(stats, (saved.level, saved.experience));
        Assert.True(Nodes()[1].checkMarkVisuals.activeSelf);
        Assert.True(Nodes()[2].Unlocked);
        Assert.Equal(2, Focused());
    }

    [Fact]
    public void ALevelThatAutoContinuesGoesOnToTheNextLevelAndTheLastOneToTheMap()
    {
        SaveDataManager.CreateSaveSlot(0, true);
        // Both levels go on by themselves once their last scene ends.
        LevelsManager.Instance.levels[2].autoContinue = true;
        LevelsManager.Instance.levels[3].autoContinue = true;
        LevelsManager.Instance.PlayLevel(2);
        Arrive("Tribal Chief Boss");
        // Ending level 2 goes straight to level 3's first scene and records level 2 as completed.
        LevelsManager.Instance.NextScene();
        Arrive("Titan Boss");
        Assert.Equal(new[] { 2 }, SaveDataManager.ActiveSave.completedLevels);
        Assert.Equal(3, LevelsManager.Instance.CurrentLevelIndex);
        foreach (string scene in new[] { "Outro Cinematic", "Credits", "Level Map" })
        {
            LevelsManager.Instance.NextScene();
            Arrive(scene);
        }
        // Level 3 was not recorded on arrival, and is recorded by the time the map is reached.
        Assert.Equal(new[] { 2, 3 }, SaveDataManager.ActiveSave.completedLevels);
    }

    [Fact]
    public void ALevelPlaysItsScenesInOrderEachWithItsMusicFromItsFadeIn()
    {
        SaveDataManager.CreateSaveSlot(0, true);
        Load("Level Map");
        Assert.Equal(new[] { "Music_Map" }, Playing(true));
        LevelsManager.Instance.PlayLevel(3);
        foreach ((string scene, string music) in new[] { ("Titan Boss", "Music_Boss"), ("Outro Cinematic", "Music_Outro"), ("Credits", "Music_Credits") })
        {
            // Loaded while faded out, the music changes as it fades in
            string before = Playing(true).Single();
            StepUntil(() => Scene() == scene);
            // When the scene switches, still under the fade, the previous music plays on.
            Assert.Equal(before, Playing(true).Single());
            Arrive(scene);
            // Once the scene has faded in, its own music has replaced the previous one.
            Assert.Equal(new[] { music }, Playing(true));
            LevelsManager.Instance.NextScene();
        }
        Arrive("Level Map");
        Step();
        Assert.Equal(new[] { "Music_Map" }, Playing(true));
        Assert.Equal(new[] { 3 }, SaveDataManager.ActiveSave.completedLevels);
    }

    [Fact]
    public void TheIntroCinematicPlaysItsSoundsShowsTheSkipKeyAfterADelayAndGoesOnWhenFinished()
    {
        SaveDataManager.CreateSaveSlot(0, true);
        LevelsManager.Instance.PlayLevel(0);
        Arrive("Intro Cinematic");
        GameObject skipKey = Find<IntroCinematic>().skipKey;
        HashSet<string> sounds = new HashSet<string>();
        // Stays -1 until the frame on which the skip key first shows.
        int shown = -1;
        // Stops once the scene changes, or after 600 frames.
        for (int frame = 0; Scene() == "Intro Cinematic" && frame < 600; frame++)
        {
            shown = shown < 0 && skipKey.activeSelf ? frame : shown;
            sounds.UnionWith(Playing(false));
            Step();
        }
        // 3.5 s after it faded in
        Assert.InRange(shown, 205, 215);
        // Only clips whose names begin with IntroCinematic. count, and Substring(15) strips those
        // 15 characters before sorting.
        Assert.Equal(new[] { "holySound", "lockRattle", "pop", "scaryAmbience", "swooshIn", "swooshOut", "swordSwoosh", "tinySwoosh" },
            sounds.Where(s => s.StartsWith("IntroCinematic.")).Select(s => s.Substring(15)).OrderBy(s => s));
        // With no skip, the cinematic goes on to Forest by itself.
        Arrive("Forest");
        Assert.Equal(new[] { "Music_Forest" }, Playing(true));
    }

    [Fact]
    public void SelectSkipsACinematicOnlyOnceItHasFadedInStoppingItsSounds()
    {
        SaveDataManager.CreateSaveSlot(0, true);
        LevelsManager.Instance.PlayLevel(0);
        StepUntil(() => Scene() == "Intro Cinematic");
        Hold("M_Select", 20);
        // The cinematic is still reached, so the Select held during its fade-in was ignored.
        Arrive("Intro Cinematic");
        StepUntil(() => Playing(false).Any());
        Press("M_Select");
        // The skip stops the sounds on the same frame and starts the transition.
        Assert.Empty(Playing(false));
        Assert.True(SceneTransitioner.IsTransitioning());
        Arrive("Forest");
        Assert.True(Time.frameCount < 300, "skipped before its end");
    }

    [Fact]
    public void TheCreditsScrollShowTheSkipKeyAndGoOnAtTheirEndOrWhenSkipped()
    {
        SaveDataManager.CreateSaveSlot(0, true);
        // A fifth level, index 4, holding only the credits scene.
        LevelsManager.Instance.levels.Add(Scenes.Level("Credits", GameLevelType.Area, "Credits", "Music_Credits"));
        LevelsManager.Instance.PlayLevel(4);
        Arrive("Credits");
        Credits credits = Find<Credits>();
        float y = credits.transform.position.y;
        Step(60);
        // The credits rise about 5 units in 60 frames.
        Assert.InRange(credits.transform.position.y - y, 4.9f, 5.1f);
        Assert.False(credits.skipKey.activeSelf);
        StepUntil(() => credits.skipKey.activeSelf, 200);
        StepUntil(() => SceneTransitioner.IsTransitioning(), 300);
        // When the scroll ends by itself, the ending text is near y 0.
        Assert.InRange(credits.endingText.position.y, 0, 0.2f);
        Arrive("Level Map");

        LevelsManager.Instance.PlayLevel(4);
        Arrive("Credits");
        Press("M_Select");
        Arrive("Level Map");
        // Both runs record level 4, yet the list holds it only once.
        Assert.Equal(new[] { 4 }, SaveDataManager.ActiveSave.completedLevels);
    }

    [Fact]
    public void TheDebugToolbarShowsOnBackQuoteAndItsButtonsDoWhatTheySay()
    {
        SaveDataManager.CreateSaveSlot(0, true);
        LevelsManager.Instance.currentLevel = LevelsManager.Instance.levels[0];
        Load("Forest");
        PlayerActor player = PlayerActor.Instance;
        SpriteRenderer bounds = Find<Arena>("Arena 1").GetComponentInChildren<SpriteRenderer>();
        // 30 damage from a full 100 leaves 70.
        player.TakeDamage(Scenes.Hit(30, 0), player.transform);
        string[] labels = { "Heal Player", "Give Rage", "Give RunePower", "Unlock all levels", "Unlock all abilities", "God Mode", "InstaGib", "Debug Visuals", "Give" };

        // Hidden, it does nothing
        foreach (string label in labels)
        {
            GUI.Click(label);
        }
        Step();
        Assert.Equal(70, player.Health);
        // No button took effect while the toolbar was hidden.
        Assert.False(player.GodMode || SaveDataManager.ActiveSave.unlockedAllLevels || bounds.enabled);

        Input.PressKey(KeyCode.BackQuote);
        Step();
        // Sets the toolbar's slider to 5, the number of skill points that Give grants below.
        GUI.Slide(5);
        foreach (string label in labels)
        {
            GUI.Click(label);
        }
        Step();
        Assert.Equal(player.MaxHealth, player.Health);
        Assert.Equal((100f, 100f), (Meter(player, "rage"), Meter(player, "runePower")));
        Assert.True(player.BashUnlocked && player.RageModeUnlocked && player.GodMode && player.InstaGib && bounds.enabled);
        // Read from disk, so Give also saved the points.
        Assert.Equal(5, SaveDataManager.LoadAllSaveSlots()[0].freeSkillPoints);
        Load("Level Map");
        Assert.All(Nodes(), n => Assert.True(n.Unlocked));
    }

    static float Meter(PlayerActor player, string name)
    {
        // Reads a private instance field by name, and the cast needs that field to be a float.
        return (float)typeof(PlayerActor).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(player);
    }
}
