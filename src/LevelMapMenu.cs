/*
 * Level map pause menu. Opening dims audio and closing ends the damp, while the menu object and
 * shade overlay follow focus, and game time keeps running. Its buttons close it, open options, or
 * load the main menu, and Back or Menu input closes it.
 */
using UnityEngine;

using CustomAudio;

public class LevelMapMenu : UIList
{
    public UIMenu optionsMenu;

    public GameObject shadeOverlay;

    /// <summary>
    /// Also ends the damp on destruction, covering the Quit scene change while the menu is open.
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

        AudioManager.Instance.StartMenuDamp();
    }

    protected override void OnCloseHandler()
    {
        base.OnCloseHandler();

        AudioManager.Instance.EndMenuDamp();
    }

    protected override void OnFocusHandler()
    {
        base.OnFocusHandler();

        gameObject.SetActive(true);
        // Tying the overlay to focus rather than to open and close hides it whenever this menu
        // loses focus while still open.
        shadeOverlay.SetActive(true);
    }
    protected override void OnDefocusHandler()
    {
        base.OnDefocusHandler();

        gameObject.SetActive(false);
        shadeOverlay.SetActive(false);
    }

    public override void HandleUIEvent(UIEvent uiEvent)
    {
        switch (uiEvent.controlName)
        {
            case "ContinueButton":
                Debug.Log("Continue");
                Close();
                break;
            case "OptionsButton":
                Debug.Log("Options");
                optionsMenu.Open();
                break;
            case "QuitButton":
                Debug.Log("Quit");
                SceneTransitioner.Instance.LoadScene("Main Menu", SceneTransitioner.MenuTransitionDuration);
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
