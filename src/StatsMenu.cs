/*
 * Skill point screen. Opening reads the active save and shows each stat's level plus the player's
 * level and free points. Clicking a stat spends a point on it, closing saves through
 * SaveDataManager, and Back or Menu input closes it.
 */
using UnityEngine;
using UnityEngine.UI;

using CustomAudio;

public class StatsMenu : UIList
{
    public Text playerStats;

    [Header("Stat Items")]
    public StatsButton healthStat;
    public StatsButton damageStat;
    public StatsButton speedStat;

    /// <summary>
    /// Stat changes are assigned to this save data and saved only when the menu closes.
    /// </summary>
    private SaveData saveData;

    private const int MaxStatLevel = 10;

    protected override void OnOpenHandler()
    {
        base.OnOpenHandler();

        saveData = SaveDataManager.ActiveSave;

        UpdateStatLevel(healthStat, saveData.healthLevel);
        UpdateStatLevel(damageStat, saveData.damageLevel);
        UpdateStatLevel(speedStat, saveData.speedLevel);
        UpdatePlayerStatus();

        AudioManager.Instance.Play("MenuClick", 1);

        gameObject.SetActive(true);
    }

    protected override void OnCloseHandler()
    {
        base.OnCloseHandler();

        // Save data
        SaveDataManager.Save();

        gameObject.SetActive(false);

        Reset();
    }

    private void UpdateStatLevel(StatsButton stat, int level)
    {
        stat.Level = level;
        stat.IsMaxed = level >= MaxStatLevel;
    }

    private void UpdatePlayerStatus()
    {
        playerStats.text = "Level " + saveData.level + "\n";
        playerStats.text += "Points: " + saveData.freeSkillPoints;
    }

    /// <summary>
    /// Leaves the level as is when no points remain or it is already 10; otherwise raises it,
    /// refreshes button and status, and takes a point. Example: level 9 with 2 points becomes 10
    /// with 1, and the button switches to the max label.
    /// </summary>
    private int SpendSkillPoint(StatsButton stat, int level)
    {
        if (saveData.freeSkillPoints <= 0) return level;

        if (level >= MaxStatLevel) return level;

        level++;

        UpdateStatLevel(stat, level);

        saveData.freeSkillPoints--;

        UpdatePlayerStatus();

        return level;
    }

    public override void HandleUIEvent(UIEvent uiEvent)
    {
        switch (uiEvent.controlName)
        {
            case "HealthStat":
                // The result is assigned back because the int level is passed by value.
                saveData.healthLevel = SpendSkillPoint(healthStat, saveData.healthLevel);

                break;
            case "DamageStat":
                saveData.damageLevel = SpendSkillPoint(damageStat, saveData.damageLevel);
                break;
            case "SpeedStat":
                saveData.speedLevel = SpendSkillPoint(speedStat, saveData.speedLevel);
                break;
        }
    }

    public override void InputEvent(UIInputType inputType)
    {
        if (inputType == UIInputType.Back || inputType == UIInputType.Menu)
        {
            Close();
            return;
        }

        base.InputEvent(inputType);
    }
} 
