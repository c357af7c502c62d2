/*
 * Combo list screen whose object is visible only while focused; Back or Menu input closes it, and
 * other input goes to the base menu.
 */
using UnityEngine;

public class ComboListMenu : UIMenu
{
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
