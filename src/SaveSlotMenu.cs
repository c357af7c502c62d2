/*
 * Horizontal carousel of save slots. Opening loads every slot, spawns one visualizer each under a
 * container and selects slot 0, and closing destroys them. Left and Right wrap the selection and
 * start a short slide in Update. Select creates or loads the chosen save and loads the level map,
 * Delete asks for confirmation before clearing a slot, and all of these inputs are ignored
 * mid-transition.
 */
using UnityEngine;
using CustomAudio;

public class SaveSlotMenu : UIMenu
{
    public GameObject slotsContainer;
    public GameObject saveDataVisualizerPrefab;

    public UIConfirmPopup confirmPopupMenu;

    private SaveData[] saveSlots;
    private SaveDataVisualizer[] visualizers;
    private SaveDataVisualizer selectedVisualizer;
    private int selectedSlot = -1;

    private bool isTransitioning;
    private float transitionProgress;
    /// <summary>
    /// Spacing between slots along x; the container shifts by this much per selection step.
    /// </summary>
    private float slotOffsetAmount = 10;
    private float transitionTime = 0.2f;
    private int prevSlot = -1;

    /// <summary>
    /// Scale of unselected slots; the selected slot is shown at 1.
    /// </summary>
    private float inactiveScale = 0.7f;

    protected override void OnOpenHandler()
    {
        base.OnOpenHandler();

        CreateMenu();
        // Setup the save slots
        // Load save data
        // First slot is selected

        gameObject.SetActive(true);
    }

    protected override void OnCloseHandler()
    {
        base.OnCloseHandler();

        DisposeMenu();

        gameObject.SetActive(false);
    }

    protected override void OnFocusHandler()
    {
        base.OnFocusHandler();
    }
    protected override void OnDefocusHandler()
    {
        base.OnDefocusHandler();
    }

    private void CreateMenu()
    {
        // Load save data array
        saveSlots = SaveDataManager.LoadAllSaveSlots();
        // Selection and container offset both restart at slot 0 on every open.
        selectedSlot = 0;

        // Build visualizers
        slotsContainer.transform.localPosition = Vector3.zero;
        // Arrays are sized by SlotCount and saveSlots is read at each index, so LoadAllSaveSlots
        // must return at least that many entries.
        visualizers = new SaveDataVisualizer[SaveDataManager.SlotCount];

        for (int i = 0; i < SaveDataManager.SlotCount; i++)
        {
            // Slots sit 40% of the camera's orthographic half-height below centre: with size 5, y
            // = -2.
            float heightOffset = Camera.main.orthographicSize * -0.4f;
            Vector2 spawnPosition = new Vector2(i * slotOffsetAmount, heightOffset);

            // With a parent given, Instantiate takes spawnPosition as a world position, so slot i
            // starts at x = i * 10.
            GameObject visualizer = Instantiate(saveDataVisualizerPrefab, spawnPosition, Quaternion.identity, slotsContainer.transform);
            SaveDataVisualizer visualizerScript = visualizer.GetComponent<SaveDataVisualizer>();

            visualizerScript.transform.localScale = new Vector3(inactiveScale, inactiveScale, 1);

            visualizers[i] = visualizerScript;

            // Empty slots are passed as null, which SelectSlot and DeleteSave read as no save.
            visualizerScript.Setup(saveSlots[i], i);
        }

        // Pick first visualizer
        selectedVisualizer = visualizers[0];

        selectedVisualizer.transform.localScale = new Vector3(1, 1, 1);
        selectedVisualizer.Focus();
    }

    private void DisposeMenu()
    {
        for (int i = 0; i < visualizers.Length; i++) Destroy(visualizers[i].gameObject);
    }

    /// <summary>
    /// A null entry means an empty slot, so a new save is created there; otherwise the loaded data
    /// becomes the active save. Either way the level map loads next.
    /// </summary>
    private void SelectSlot()
    {
        // Check save slot
        if (saveSlots[selectedSlot] == null)
        {
            // Create a new save
            SaveDataManager.CreateSaveSlot(selectedSlot, true);
        }
        else
        {
            // Load save
            SaveDataManager.SetActiveSlot(selectedSlot, saveSlots[selectedSlot]);
        }

        // Go to the level map with character
        SceneTransitioner.Instance.LoadScene("Level Map");
    }

    /// <summary>
    /// Empty slots are ignored. On confirmation the save is deleted, the cached entry is nulled and
    /// the visualizer is reset to empty, so a later Select creates a fresh save there.
    /// </summary>
    private void DeleteSave()
    {
        // Confirmation popup
        if (saveSlots[selectedSlot] == null) return;

        confirmPopupMenu.GetChoice("Are you sure\nyou want to delete\nthis save?", (bool choice) =>
        {
            Debug.Log("Choice made: " + ((choice) ? "confirmation" : " cancellation"));

            if (choice)
            { 
                // Delete save slot
                SaveDataManager.DeleteSaveSlot(selectedSlot);
                saveSlots[selectedSlot] = null;

                visualizers[selectedSlot].Setup(null, selectedSlot);
            }
        });
    }

    protected override void Update()
    {
        if (isTransitioning)
        {
            // With transitionTime 0.2 s at 60 fps each frame adds about 0.083, so a move takes 12
            // frames; clamping to 1 lands exactly on the target.
            transitionProgress += Time.deltaTime / transitionTime;

            if (transitionProgress >= 1)
            {
                transitionProgress = 1;
                isTransitioning = false;
            }

            // Slots Container position
            float prevOffset = prevSlot * slotOffsetAmount * -1;
            // Offsets are negated so the container moves left as the index rises: going from slot
            // 0 to 1, x goes from 0 to -10.
            float slotOffset = selectedSlot * slotOffsetAmount * -1;
            float interpolatedOffset = prevOffset + (slotOffset - prevOffset) * transitionProgress;

            slotsContainer.transform.position = new Vector3(interpolatedOffset, 0, 0);

            Vector3 containerOffsetter = slotsContainer.transform.localPosition;
            containerOffsetter.z = 0;
            slotsContainer.transform.localPosition = containerOffsetter;

            // Slot 1
            float itemScaleOffset = 1 - inactiveScale;
            // The previous slot shrinks from 1 to 0.7 as the new one grows from 0.7 to 1; halfway
            // through, both are 0.85.
            float itemScale1 = inactiveScale + itemScaleOffset * (1 - transitionProgress);
            visualizers[prevSlot].transform.localScale = new Vector3(itemScale1, itemScale1, 1);

            // Slot 2
            float itemScale2 = inactiveScale + itemScaleOffset * (transitionProgress);
            visualizers[selectedSlot].transform.localScale = new Vector3(itemScale2, itemScale2, 1);
        }
    }

    public override void InputEvent(UIInputType inputType)
    {
        switch (inputType)
        {
            case UIInputType.Back:
            case UIInputType.Menu:
                Close();
                break;
            case UIInputType.Select:
                if (isTransitioning) return;
                AudioManager.Instance.Play("MenuClick", 1);
                this.SelectSlot();
                break;
            case UIInputType.Left:
            case UIInputType.Right:
                if (isTransitioning) return;
                // Next / Left
                prevSlot = selectedSlot;
                if (inputType == UIInputType.Left) selectedSlot--;
                else selectedSlot++;

                // Wraps at both ends: with 3 slots, Left from 0 gives 2, and the container slides
                // across the whole row.
                if (selectedSlot < 0) selectedSlot += SaveDataManager.SlotCount;
                if (selectedSlot >= SaveDataManager.SlotCount) selectedSlot -= SaveDataManager.SlotCount;

                selectedVisualizer.Defocus();

                selectedVisualizer = visualizers[selectedSlot];
                selectedVisualizer.Focus();

                transitionProgress = 0;
                isTransitioning = true;
                AudioManager.Instance.Play("MenuNavigate", 1);
                break;
            case UIInputType.Delete:
                if (isTransitioning) break;

                AudioManager.Instance.Play("MenuClick", 1);
                DeleteSave();
                break;
        }
    }
}
