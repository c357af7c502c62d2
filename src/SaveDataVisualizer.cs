/*
 * Shows one save slot as a text label and turns a highlight object on or off for focus.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveDataVisualizer : MonoBehaviour
{
    public Text label;
    public GameObject highlight;

    public void Setup(SaveData data, int slot)
    {
        // Slots are shown numbered from one, so slot 0 reads "Slot 1".
        label.text = "Slot " + (slot + 1) + "\n";

        // A null save marks the slot as empty.
        if (data == null) label.text += "Empty";
        else label.text += "Level " + data.level;
    }

    public void Focus()
    {
        highlight.SetActive(true);
    }

    public void Defocus()
    {
        highlight.SetActive(false);
    }
}
