/*
 * Modal menu that freezes game time while open and restores the prior time scale on close. Only
 * Select closes it, and all other input is ignored.
 */
using UnityEngine;

public class RuneMenu : UIMenu
{
    protected float lastTimescale;

    protected override void OnOpenHandler()
    {
        base.OnOpenHandler();

        gameObject.SetActive(true);

        lastTimescale = Time.timeScale;
        Time.timeScale = 0;
    }

    protected override void OnCloseHandler()
    {
        base.OnCloseHandler();

        gameObject.SetActive(false);

        Time.timeScale = lastTimescale;
    }

    public override void InputEvent(UIInputType inputType)
    {
        if (inputType == UIInputType.Select)
        {
            this.Close();
            return;
        }
    }

}
