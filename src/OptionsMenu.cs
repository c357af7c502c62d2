/*
 * Options hub that opens the audio, controls or combos submenu and shows a shade overlay from open
 * until close. Back or Menu input closes it.
 */
using UnityEngine;

using CustomAudio;

public class OptionsMenu : UIList
{
    public UIMenu audioSettingsMenu;
    public UIMenu controlsMenu;
    public UIMenu combosMenu;

    public GameObject shadeOverlay;

    /// <summary>
    /// This menu never starts the audio damp itself; ending it on destruction covers being opened
    /// from a menu that did, such as the main menu.
    /// </summary>
    protected void OnDestroy()
    {
        AudioManager.Instance.EndMenuDamp();
    }

    protected override void OnOpenHandler()
    {
        base.OnOpenHandler();

        Reset();

        shadeOverlay.SetActive(true);
    }

    protected override void OnCloseHandler()
    {
        base.OnCloseHandler();

        shadeOverlay.SetActive(false);
    }

    protected override void OnFocusHandler()
    {
        base.OnFocusHandler();

        gameObject.SetActive(true);
    }
    /// <summary>
    /// Defocus hides only the menu object; the overlay stays on until close.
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
            case "AudioButton":
                Debug.Log("Audio");
                // Submenus open without closing this menu.
                audioSettingsMenu.Open();
                break;
            case "ControlsButton":
                Debug.Log("Controls");
                controlsMenu.Open();
                break;
            case "CombosButton":
                Debug.Log("Combos");
                combosMenu.Open();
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
