/*
 * Title menu that starts the menu music and opens the save slot menu or options, or quits.
 * Choosing options also starts the audio damp, and a handler on the options menu's close event
 * ends it. That handler is added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

using CustomAudio;

public class MainMenuMenu : UIList
{
    public UIMenu saveSlotMenu;
    public UIMenu optionsMenu;

    protected override void Start()
    {
        base.Start();

        AudioManager.Instance.PlayMusic("Music_Menus", false);

        optionsMenu.OnClose += MenuCloseHandler;
    }

    /// <summary>
    /// Unsubscribing keeps the options menu from calling into this destroyed menu.
    /// </summary>
    protected void OnDestroy()
    {
        optionsMenu.OnClose -= MenuCloseHandler;
    }

    private void MenuCloseHandler(UIMenu menu)
    {
        AudioManager.Instance.EndMenuDamp();
    }

    protected override void OnOpenHandler()
    {
        base.OnOpenHandler();

        Reset();
    }
    
    protected override void OnCloseHandler()
    {
        base.OnCloseHandler();
    }
    
    protected override void OnFocusHandler()
    {
        base.OnFocusHandler();

        gameObject.SetActive(true);
    }
    protected override void OnDefocusHandler()
    {
        base.OnDefocusHandler();

        gameObject.SetActive(false);
    }

    public override void HandleUIEvent(UIEvent uiEvent)
    {
        switch (uiEvent.controlName)
        {
            case "PlayButton":
                Debug.Log("Play");

                saveSlotMenu.Open();
                break;
            case "OptionsButton":
                Debug.Log("Options");
                optionsMenu.Open();

                // Started after Open; the matching end comes from the close handler subscribed in
                // Start.
                AudioManager.Instance.StartMenuDamp();
                break;
            case "QuitButton":

                SceneTransitioner.Instance.QuitGame();

                break;
        }
    }
}
