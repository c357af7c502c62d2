/*
 * Tests of what outlives a restart, namely the save slots and the audio levels, and of how the
 * audio manager plays and frees its sources. Restart resets the host and the active save and
 * builds the persistent objects again, but leaves dataPath as it was, so anything written to disk
 * is read back. OpenThirdSlot walks from the main menu to the save slot menu with the third slot
 * chosen. The sound tests call the audio manager directly and step frames to let sounds end.
 */
using System.Linq;
using CustomAudio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveAudioTests : World
{
    // The program started again on the same data folder
    static void Restart()
    {
        Host.Reset();
        // An empty active save, so anything found afterwards came from disk.
        SaveDataManager.SetActiveSlot(-1, new SaveData());
        Scenes.CreatePersistent();
        Step();
    }

    static SaveSlotMenu OpenThirdSlot()
    {
        Load("Main Menu");
        Press("M_Select");
        Press("M_Right");
        Step(15);
        Press("M_Right");
        Step(15);
        return (SaveSlotMenu)UIMenu.Top;
    }

    [Fact]
    public void ANewGameInSlotThreeKeepsItsStatsAfterARestartAndLoadsWhenPicked()
    {
        Assert.Equal("Slot 3\nEmpty", OpenThirdSlot().slotsContainer.GetComponentsInChildren<SaveDataVisualizer>()[2].label.text);
        // Select on an empty slot starts a new game and goes to the map.
        Press("M_Select");
        // Menus take no input until the map has faded in
        StepUntil(() => SceneManager.GetActiveScene().name == "Level Map" && !SceneTransitioner.IsTransitioning());
        // A level gained, its point spent on speed
        SaveDataManager.ActiveSave.level = 2;
        SaveDataManager.ActiveSave.freeSkillPoints = 1;
        Press("M_Stats");
        // Two steps down reach the speed stat, where Select spends the point.
        Press("M_Down");
        Press("M_Down");
        Press("M_Select");
        Press("M_Back");
        Restart();
        SaveSlotMenu menu = OpenThirdSlot();
        // The slot now shows the level saved before the restart.
        Assert.Equal("Slot 3\nLevel 2", menu.slotsContainer.GetComponentsInChildren<SaveDataVisualizer>()[2].label.text);
        Press("M_Select");
        StepUntil(() => SceneManager.GetActiveScene().name == "Level Map");
        Assert.Equal(2, SaveDataManager.ActiveSave.level);
        // The spent point stayed in speed.
        Assert.Equal(1, SaveDataManager.ActiveSave.speedLevel);
        Assert.Equal(0, SaveDataManager.ActiveSave.freeSkillPoints);
    }

    [Fact]
    public void AudioLevelsSetInTheOptionsComeBackAfterARestart()
    {
        Load("Main Menu");
        Press("M_Down");
        Press("M_Select");
        Press("M_Select");
        // Right raises the music level, Down moves to effects, and Left lowers the effects level.
        Press("M_Right");
        Press("M_Down");
        Press("M_Left");
        Press("M_Back");
        Restart();
        Assert.Equal(0.6f, AudioManager.Instance.MusicLevel, 3);
        Assert.Equal(0.7f, AudioManager.Instance.EffectsLevel, 3);
        Load("Main Menu");
        Press("M_Down");
        Press("M_Select");
        Press("M_Select");
        AudioSettingsMenu audio = Assert.IsType<AudioSettingsMenu>(UIMenu.Top);
        Assert.Equal(0.6f, audio.musicSlider.Value, 3);
        Assert.Equal(0.7f, audio.effectsSlider.Value, 3);
        // The only playing source plays at the restored music level.
        Assert.Equal(0.6f, AudioManager.Instance.GetComponents<AudioSource>().Single(s => s.isPlaying).volume, 3);
    }

    [Fact]
    public void ASoundPlaysAtItsCategoryLevelAndIsFreedOnceItHasPlayed()
    {
        AudioManager audio = AudioManager.Instance;
        Audio click = audio.Play("MenuClick");
        Audio music = audio.PlayMusic("Music_Menus");
        Audio quiet = audio.Play(Assets.Clip("Quiet", 0.1f), 0.5f, "Effects");
        Audio loop = audio.Play(Assets.Clip("Loop", 0.1f), new AudioSettings { loop = true });
        Assert.Equal(0.8f, click.Source.volume, 3);
        Assert.Equal(0.5f, music.Source.volume, 3);
        // 0.5 times the effects level of 0.8 gives 0.4.
        Assert.Equal(0.4f, quiet.Source.volume, 3);
        audio.EffectsLevel = 0.4f;
        audio.MusicLevel = 0.2f;
        Assert.Equal(0.4f, click.Source.volume, 3);
        Assert.Equal(0.2f, music.Source.volume, 3);
        // 0.5 times the new 0.4 gives 0.2, so level changes reach sounds already playing.
        Assert.Equal(0.2f, quiet.Source.volume, 3);
        // The click lasts 0.2 s; the loop plays on past its length
        Step(20);
        // A finished sound's Source is null.
        Assert.Null(click.Source);
        Assert.Null(quiet.Source);
        Assert.True(loop.Source.isPlaying);
        // Freed sources are played again
        audio.Play("MenuNavigate");
        audio.Play("MenuNavigate");
        // The two new sounds take the two freed sources, so the count stays at four.
        Assert.Equal(4, audio.GetComponents<AudioSource>().Length);
    }

    [Fact]
    public void MusicChangesOnlyWhenAskedAndStopAllStopsEverySound()
    {
        AudioManager audio = AudioManager.Instance;
        Audio menus = audio.PlayMusic("Music_Menus");
        Step(30);
        // Asking again for the music already playing returns the same Audio and plays on.
        Assert.Same(menus, audio.PlayMusic("Music_Menus"));
        Assert.InRange(menus.Source.time, 0.4f, 0.6f);
        // Passing true restarts it: the old Audio is freed and the new one starts at time 0.
        Audio restarted = audio.PlayMusic("Music_Menus", true);
        Assert.Null(menus.Source);
        Assert.Equal(0, restarted.Source.time);
        // Different music replaces the current music.
        Audio map = audio.PlayMusic("Music_Map");
        Assert.Null(restarted.Source);
        Assert.Equal("Music_Map", map.Source.clip.name);
        Audio click = audio.Play("MenuClick");
        audio.StopAll();
        Assert.Null(map.Source);
        Assert.Null(click.Source);
        Assert.DoesNotContain(audio.GetComponents<AudioSource>(), s => s.isPlaying);
        // The same music asked for again plays anew
        Assert.True(audio.PlayMusic("Music_Map").Source.isPlaying);
    }
}
