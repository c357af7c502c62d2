/*
 * In-game pause menu. Opening freezes game time, dims audio and shows a shade overlay, and closing
 * undoes all three and restores the previous time scale. Its buttons resume, open the combo list
 * or options, or save and load the level map, and Back or Menu input closes it.
 */
using UnityEngine;

using CustomAudio;

public class GamePauseMenu : UIList
{
    public UIMenu optionsMenu;
    public UIMenu comboListMenu;

    public GameObject shadeOverlay;

    /// <summary>
    /// Kept so a non-default time scale comes back after the pause instead of being reset to 1.
    /// </summary>
    protected float lastTimescale;

    /// <summary>
    /// Also ends the audio damp on destruction, covering a scene change while the menu is open.
    /// </summary>
    protected void OnDestroy()
    {
        AudioManager.Instance.EndMenuDamp();
    }

    protected override void OnOpenHandler()
    {
        base.OnOpenHandler();

        AudioManager.Instance.Play("MenuClick", 1);

        Reset();

        shadeOverlay.SetActive(true);

        AudioManager.Instance.StartMenuDamp();

        lastTimescale = Time.timeScale;
        Time.timeScale = 0;
    }

    protected override void OnCloseHandler()
    {
        base.OnCloseHandler();

        shadeOverlay.SetActive(false);

        AudioManager.Instance.EndMenuDamp();

        Time.timeScale = lastTimescale;
    }

    protected override void OnFocusHandler()
    {
        base.OnFocusHandler();

        gameObject.SetActive(true);
    }
    /// <summary>
    /// Defocus only hides the menu object; the overlay, frozen time and audio damp last until
    /// close.
    /// </summary>
    protected override void OnDefocusHandler()
    {
        base.OnDefocusHandler();

        gameObject.SetActive(false);
    }

    public override void HandleUIEvent(UIEvent uiEvent)
    {
        switch (uiEvent.controlName)
        {
            case "ContinueButton":
                Debug.Log("Continue");
                Close();
                break;
            case "ComboListButton":
                Debug.Log("ComboList");
                comboListMenu.Open();
                break;
            case "OptionsButton":
                Debug.Log("Options");
                optionsMenu.Open();
                break;
            case "QuitButton":
                Debug.Log("Quit");

                SaveDataManager.Save();
                SceneTransitioner.Instance.LoadScene("Level Map", SceneTransitioner.MenuTransitionDuration);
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
