/*
 * Records attack action types in order and keeps their enum names joined into one string, so a
 * sequence can be matched as text. Each added attack clears the used-combo flag.
 */
using System.Collections.Generic;

public class AttackHistory
{
    List<PlayerAttackActionType> history = new List<PlayerAttackActionType>();

    string comboString = string.Empty;
    public string ComboString { get { return comboString; } }


    bool usedCombo;
    public bool UsedCombo
    {
        get { return usedCombo; }
        set { usedCombo = value; }
    }

    public int Length { get { return history.Count; } }

    public void BuildComboString()
    {
        comboString = string.Empty;
        foreach (PlayerAttackActionType type in history)
        {
            comboString += type.ToString();
        }
    }

    public void Add(PlayerAttackActionType attack)
    {
        history.Add(attack);

        usedCombo = false;
        // Appends instead of rebuilding, so the string stays equal to what BuildComboString would
        // produce from the list.
        comboString += attack.ToString();
    }

    public void Clear()
    {
        history.Clear();
        usedCombo = false;
        comboString = string.Empty;
    }
}
