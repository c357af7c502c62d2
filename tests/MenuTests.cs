/*
 * Walks the game's menus with the menu buttons (M_Select, M_Back, M_Down and the rest). It checks
 * which UIMenu is on top, which menu objects are active, and what audio, save and time state
 * follow. Tests check that a submenu hides the menu it came from and that Back brings that menu
 * back; Top is null once the last menu closes. Tests that need a save create a slot first and read
 * it back with LoadAllSaveSlots to see what was written.
 */
using System.Linq;
using CustomAudio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : World
{
    /// <summary>
    /// Single throws unless exactly one AudioSource on the AudioManager is playing that clip, so a
    /// bare call is itself an assertion.
    /// </summary>
    static AudioSource Playing(string clip)
    {
        return AudioManager.Instance.GetComponents<AudioSource>().Single(s => s.isPlaying && s.clip.name == clip);
    }

    [Fact]
    public void MainMenuPlaysItsMusicAndReachesPlayOptionsAndQuit()
    {
        Load("Main Menu");
        MainMenuMenu main = Assert.IsType<MainMenuMenu>(UIMenu.Top);
        Playing("Music_Menus");
        Press("M_Select");
        Assert.IsType<SaveSlotMenu>(UIMenu.Top);
        Assert.False(main.gameObject.activeSelf);
        Press("M_Back");
        Assert.Same(main, UIMenu.Top);
        Assert.True(main.gameObject.activeSelf);
        // One Down from the first entry reaches Options. After Back the focus stays on Options, so
        // one more Down reaches Quit.
        Press("M_Down");
        Press("M_Select");
        Assert.IsType<OptionsMenu>(UIMenu.Top);
        Press("M_Back");
        Press("M_Down");
        Press("M_Select");
        // Quit fades out first
        Assert.False(Host.QuitRequested);
        StepUntil(() => Host.QuitRequested);
        // The quit request comes only once the fade mask is fully opaque.
        Assert.True(SceneTransitioner.Instance.fadeMask.color.a >= 1);
    }

    [Fact]
    public void OptionsOpenAudioControlsAndCombosAndBackGivesTheFocusBack()
    {
        Load("Main Menu");
        // The options menu is taken from the main menu's field, so the same object is compared
        // throughout the test.
        OptionsMenu options = (OptionsMenu)Find<MainMenuMenu>().optionsMenu;
        Press("M_Down");
        Press("M_Select");
        // Options shows its shade overlay, and Select on its first entry opens the audio settings.
        Assert.True(options.shadeOverlay.activeSelf);
        Press("M_Select");
        AudioSettingsMenu audio = Assert.IsType<AudioSettingsMenu>(UIMenu.Top);
        Assert.False(options.gameObject.activeSelf);
        // From the default 0.5, the music playing follows at once
        Press("M_Right");
        // One Right step adds 0.1, and the effects level is left at 0.8.
        Assert.Equal(0.6f, audio.musicSlider.Value, 3);
        Assert.Equal(0.6f, AudioManager.Instance.MusicLevel, 3);
        Assert.Equal(0.6f, Playing("Music_Menus").volume, 3);
        Assert.Equal(0.8f, AudioManager.Instance.EffectsLevel, 3);
        Press("M_Back");
        Assert.Same(options, UIMenu.Top);
        Assert.True(options.gameObject.activeSelf);
        Assert.False(audio.gameObject.activeSelf);
        // From the Audio entry one Down reaches Controls, and after Back another Down reaches
        // Combos.
        Press("M_Down");
        Press("M_Select");
        Assert.IsType<ControlsMenu>(UIMenu.Top);
        Press("M_Back");
        Press("M_Down");
        Press("M_Select");
        Assert.IsType<ComboListMenu>(UIMenu.Top);
        Press("M_Back");
        Assert.Same(options, UIMenu.Top);
        Press("M_Back");
        Assert.IsType<MainMenuMenu>(UIMenu.Top);
        Assert.False(options.shadeOverlay.activeSelf);
    }

    [Fact]
    public void SaveSlotMenuMovesOverItsSlotsAndDeletesOnlyAfterAYes()
    {
        SaveDataManager.CreateSaveSlot(1, true);
        Load("Main Menu");
        Press("M_Select");
        SaveSlotMenu menu = Assert.IsType<SaveSlotMenu>(UIMenu.Top);
        SaveDataVisualizer[] slots = menu.slotsContainer.GetComponentsInChildren<SaveDataVisualizer>();
        // Slot index 1 shows as "Slot 2", with the save's level on the second line.
        Assert.Equal("Slot 2\nLevel 1", slots[1].label.text);
        // An empty slot has nothing to delete; left of the first slot is the last
        Press("M_Delete");
        Assert.Same(menu, UIMenu.Top);
        // From slot 0, Left wraps to index 4; the two Rights then wrap to 0 and move on to 1.
        Press("M_Left");
        Step(15);
        Assert.True(slots[4].highlight.activeSelf);
        Press("M_Right");
        Step(15);
        Press("M_Right");
        Step(15);
        Assert.True(slots[1].highlight.activeSelf);
        Assert.False(slots[4].highlight.activeSelf);
        Assert.Equal(-10, menu.slotsContainer.transform.position.x, 3);
        // No is the default
        Press("M_Delete");
        Assert.IsType<UIConfirmPopup>(UIMenu.Top);
        // Select on the default No keeps the save. After Right, Select picks Yes and deletes it.
        Press("M_Select");
        Assert.Same(menu, UIMenu.Top);
        Assert.NotNull(SaveDataManager.LoadAllSaveSlots()[1]);
        Press("M_Delete");
        Press("M_Right");
        Press("M_Select");
        Assert.Null(SaveDataManager.LoadAllSaveSlots()[1]);
        Assert.Equal("Slot 2\nEmpty", slots[1].label.text);
        // It was the active save: saving no longer writes it back
        SaveDataManager.Save();
        Assert.Null(SaveDataManager.LoadAllSaveSlots()[1]);
    }

    [Fact]
    public void StatsMenuSpendsOnlyFreePointsUpToLevelTenAndSavesThem()
    {
        // Two free points, with health one below the cap of 10.
        SaveDataManager.CreateSaveSlot(0, true);
        SaveData save = SaveDataManager.ActiveSave;
        save.freeSkillPoints = 2;
        save.healthLevel = 9;
        Load("Level Map");
        Press("M_Stats");
        StatsMenu stats = Assert.IsType<StatsMenu>(UIMenu.Top);
        Press("M_Select");
        // The second Select on health is refused at 10, so the remaining point goes to damage.
        // There the second Select is refused with no points left, leaving damage at 1.
        Press("M_Select");
        Assert.Equal(10, save.healthLevel);
        Assert.True(stats.healthStat.maxText.activeSelf);
        Press("M_Down");
        Press("M_Select");
        Press("M_Select");
        Assert.Equal(1, save.damageLevel);
        Assert.Equal("Level 1\nPoints: 0", stats.playerStats.text);
        // Back closes the last menu, and the levels and spent points are then read back from slot
        // 0.
        Press("M_Back");
        Assert.Null(UIMenu.Top);
        SaveData saved = SaveDataManager.LoadAllSaveSlots()[0];
        Assert.Equal(new[] { 10, 1, 0 }, new[] { saved.healthLevel, saved.damageLevel, saved.freeSkillPoints });
        // The map took none of the menu's Selects
        Step(2);
        Assert.False(SceneTransitioner.IsTransitioning());
    }

    [Fact]
    public void LevelMapMenuContinuesOpensOptionsAndQuitsToTheMainMenu()
    {
        Load("Level Map");
        Press("M_Menu");
        LevelMapMenu menu = Assert.IsType<LevelMapMenu>(UIMenu.Top);
        // Continue closes the menu without starting a scene transition.
        Assert.True(menu.shadeOverlay.activeSelf);
        Press("M_Select");
        Assert.Null(UIMenu.Top);
        Assert.False(menu.gameObject.activeSelf);
        Assert.False(SceneTransitioner.IsTransitioning());
        Press("M_Menu");
        Press("M_Down");
        Press("M_Select");
        Assert.IsType<OptionsMenu>(UIMenu.Top);
        Press("M_Back");
        Assert.Same(menu, UIMenu.Top);
        Assert.True(menu.shadeOverlay.activeSelf);
        // After Back the focus is still on Options, so one Down reaches Quit.
        Press("M_Down");
        Press("M_Select");
        StepUntil(() => SceneManager.GetActiveScene().name == "Main Menu");
        // Two frames after the Main Menu scene is built, its menu is on top.
        Step(2);
        Assert.IsType<MainMenuMenu>(UIMenu.Top);
    }

    [Fact]
    public void PauseMenuStopsTheGameOpensTheComboListClosesOnMenuAndItsQuitSavesAndGoesToTheLevelMap()
    {
        SaveDataManager.CreateSaveSlot(0, true);
        LevelsManager.Instance.currentLevel = LevelsManager.Instance.levels[0];
        Load("Forest");
        Press("M_Menu");
        GamePauseMenu pause = Assert.IsType<GamePauseMenu>(UIMenu.Top);
        Assert.True(pause.shadeOverlay.activeSelf);
        // The game stands still under it; its combo list opens and Back returns to it
        Vector3 position = PlayerActor.Instance.transform.position;
        Hold("Horizontal", 10);
        Assert.Equal(position, PlayerActor.Instance.transform.position);
        Press("M_Down");
        Press("M_Select");
        Assert.IsType<ComboListMenu>(UIMenu.Top);
        Press("M_Back");
        Assert.Same(pause, UIMenu.Top);
        // M_Menu closes the pause menu and restores a time scale of 1.
        Press("M_Menu");
        Assert.Null(UIMenu.Top);
        Assert.Equal(1, Time.timeScale);
        Assert.False(pause.gameObject.activeSelf);
        Press("M_Menu");
        // Experience is changed after the menu reopens, so finding 7 in slot 0 shows that Quit
        // saved.
        SaveDataManager.ActiveSave.experience = 7;
        // Up from Continue wraps to Quit
        Press("M_Up");
        Press("M_Select");
        StepUntil(() => SceneManager.GetActiveScene().name == "Level Map");
        Assert.Equal(7, SaveDataManager.LoadAllSaveSlots()[0].experience);
    }

    [Fact]
    public void RuneMenuStopsTimeUntilSelect()
    {
        LevelsManager.Instance.currentLevel = LevelsManager.Instance.levels[0];
        Load("Forest");
        Press("M_Rune");
        Assert.IsType<RuneMenu>(UIMenu.Top);
        Assert.Equal(0, Time.timeScale);
        // Other buttons neither close it nor open the pause menu; the player stands still
        Press("M_Back");
        Press("M_Menu");
        Vector3 position = PlayerActor.Instance.transform.position;
        Hold("Horizontal", 10);
        Assert.Equal(position, PlayerActor.Instance.transform.position);
        Assert.IsType<RuneMenu>(UIMenu.Top);
        // Only Select closes it and restores a time scale of 1.
        Press("M_Select");
        Assert.Null(UIMenu.Top);
        Assert.Equal(1, Time.timeScale);
    }
}
