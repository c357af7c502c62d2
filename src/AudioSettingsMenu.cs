/*
 * Volume settings screen. Opening sets the music and effects sliders from stored settings, and
 * slider events apply levels to the audio manager at once. Closing copies the slider values back
 * into settings and saves them, and Back or Menu input closes it.
 */
using UnityEngine;

using CustomAudio;

public class AudioSettingsMenu : UIList
{
    public UISlider musicSlider;
    public UISlider effectsSlider;

    protected override void OnOpenHandler()
    {
        base.OnOpenHandler();

        Reset();

        // Set positions of sliders
        musicSlider.Value = GameController.Instance.SettingsData.musicLevel;
        effectsSlider.Value = GameController.Instance.SettingsData.effectsLevel;
    }

    protected override void OnCloseHandler()
    {
        base.OnCloseHandler();

        // Save audio settings
        GameController.Instance.SettingsData.musicLevel = musicSlider.Value;
        GameController.Instance.SettingsData.effectsLevel = effectsSlider.Value;

        // Write to disk
        GameController.Instance.SaveSettings();
    }

    protected override void OnFocusHandler()
    {
        base.OnFocusHandler();

        // The object is shown only while this menu has focus and is hidden on defocus.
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

            case "MasterSlider":
                // The master slider only logs; it changes no level.
                Debug.Log("Master");
                break;
            case "MusicSlider":
                Debug.Log("Music");
                // Applied live so the change is heard while dragging; it is stored only on close.
                AudioManager.Instance.MusicLevel = uiEvent.floatValue;
                break;
            case "SFXSlider":
                Debug.Log("SFX");
                AudioManager.Instance.EffectsLevel = uiEvent.floatValue;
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
