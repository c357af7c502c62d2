/*
 * A yes/no menu. GetChoice shows a message, starts on no and opens the popup on top of the menu
 * stack. Left or right flips the choice, select confirms it and back answers no. The popup closes
 * before the callback runs, so the callback already sees the menu below as the top menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmPopup : UIMenu
{
    public Text messageText;
    public GameObject yesHighlight;
    public GameObject noHighlight;

    private bool choice;
    private Action<bool> callback;

    public void GetChoice(string message, Action<bool> callback)
    {
        messageText.text = message;
        this.callback = callback;

        // No by default
        SetChoice(false);

        Open();
    }

    private void SetChoice(bool choice)
    {
        this.choice = choice;

        yesHighlight.SetActive(choice);
        noHighlight.SetActive(!choice);
    }

    private void Choose(bool choice)
    {
        Close();

        callback(choice);
    }

    protected override void OnFocusHandler()
    {
        base.OnFocusHandler();

        // The popup object is visible only while it is the focused top menu, and it is hidden
        // again when another menu opens over it.
        gameObject.SetActive(true);
    }
    protected override void OnDefocusHandler()
    {
        base.OnDefocusHandler();

        gameObject.SetActive(false);
    }

    public override void InputEvent(UIInputType inputType)
    {
        switch (inputType)
        {
            case UIInputType.Left:
            case UIInputType.Right:
                SetChoice(!choice);
                break;
            case UIInputType.Select:
                Choose(choice);
                break;
            case UIInputType.Back:
                Choose(false);
                break;
        }
    }
}
