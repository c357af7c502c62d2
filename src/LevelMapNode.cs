/*
 * Level map node whose lock and check-mark visuals follow its Unlocked and Completed flags, with
 * an optional highlight switched by Focus and Defocus.
 */
using UnityEngine;

public class LevelMapNode : MonoBehaviour
{
    [Header("Visuals")]
    public GameObject highlightVisuals;
    public GameObject lockVisuals;
    public GameObject checkMarkVisuals;

    protected bool unlocked;
    public bool Unlocked
    {
        get { return unlocked; }
        set
        {
            unlocked = value;
            lockVisuals.SetActive(!value);
        }
    }

    protected bool completed;
    public bool Completed
    {
        get { return completed; }
        set
        {
            completed = value;
            checkMarkVisuals.SetActive(value);
        }
    }

    private void Start()
    {
        ToggleHighlight(false);
    }

    private void Update()
    {
        // Polled each frame, so setting the save flag unlocks the node without a refresh; clearing
        // the flag does not relock it.
        if (SaveDataManager.ActiveSave.unlockedAllLevels) Unlocked = true;
    }

    public void Focus()
    {
        ToggleHighlight(true);
    }
    public void Defocus()
    {
        ToggleHighlight(false);
    }

    private void ToggleHighlight(bool state)
    {
        // Nodes without highlight visuals simply skip it.
        if (highlightVisuals == null) return;

        highlightVisuals.SetActive(state);
    }
}
