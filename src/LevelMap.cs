/*
 * Drives the level-select map. Start marks each node completed and unlocked from the active save,
 * and the first Update focuses the save's lastLevelIndex, clamped to the node range. Later frames
 * move focus left or right across unlocked nodes or start the focused level. Input is ignored
 * while a menu is open, for a frame after it closes, and during scene transitions.
 */
using UnityEngine;

public class LevelMap : MonoBehaviour
{
    public LevelMapNode[] nodes;
    public LevelMapIndicator indicator;
    public Vector2 indicatorOffset = new Vector2(0, 2);

    private int focusedIndex = -1;
    private bool menuWasOpen;

    private void Start()
    {
        SaveData save = SaveDataManager.ActiveSave;

        for (int i = 0; i < nodes.Length; i++)
        {
            bool completed = save.completedLevels.Contains(i);
            bool previousCompleted = i > 0 && save.completedLevels.Contains(i - 1);

            nodes[i].Completed = completed;
            // A node opens if it is the first, is completed, follows a completed node, or is at or
            // before lastLevelIndex; e.g. with node 2 completed, node 3 unlocks.
            nodes[i].Unlocked = i == 0 || completed || previousCompleted || i <= save.lastLevelIndex;
        }
    }

    private void Update()
    {
        // First frame: the nodes and the indicator have started
        if (focusedIndex < 0)
        {
            FocusNode(Mathf.Clamp(SaveDataManager.ActiveSave.lastLevelIndex, 0, nodes.Length - 1));
            return;
        }

        // The button that closed a menu this frame or the last is not for the map
        if (UIMenu.Top != null || menuWasOpen || SceneTransitioner.IsTransitioning()) return;

        if (Input.GetButtonDown("M_Left")) MoveFocus(-1);
        else if (Input.GetButtonDown("M_Right")) MoveFocus(1);
        else if (Input.GetButtonDown("M_Select")) LevelsManager.Instance.PlayLevel(focusedIndex);
    }

    private void LateUpdate()
    {
        // Runs after every Update, so next frame's Update still sees a menu that closed this frame
        // as open.
        menuWasOpen = UIMenu.Top != null;
    }

    private void MoveFocus(int direction)
    {
        // Next unlocked node that way
        for (int i = focusedIndex + direction; i >= 0 && i < nodes.Length; i += direction)
        {
            // Locked nodes are skipped; at either end the loop stops without wrapping and focus
            // stays put.
            if (nodes[i].Unlocked)
            {
                FocusNode(i);
                return;
            }
        }
    }

    private void FocusNode(int index)
    {
        if (focusedIndex >= 0) nodes[focusedIndex].Defocus();

        focusedIndex = index;
        nodes[focusedIndex].Focus();

        indicator.transform.position = (Vector2)nodes[focusedIndex].transform.position + indicatorOffset;
        indicator.IndicateLevel(LevelsManager.Instance.levels[focusedIndex].type);
    }
}
