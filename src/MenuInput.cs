/*
 * Routes menu buttons. With no menu on top, M_Menu, M_Stats or M_Rune opens the pause, stats or
 * rune menu; otherwise the first pressed button in the fixed list goes to the top menu as its
 * input type. Nothing is handled during scene transitions, and Start opens firstMenu when one is
 * set.
 */
using UnityEngine;

public class MenuInput : MonoBehaviour
{
    public UIMenu firstMenu;
    public UIMenu pauseMenu;
    public UIMenu statsMenu;
    public UIMenu runeMenu;

    // The menu buttons and what they send
    private static readonly string[] buttons = { "M_Up", "M_Down", "M_Left", "M_Right", "M_Select", "M_Back", "M_Menu", "M_Delete" };
    /// <summary>
    /// Must stay parallel to buttons: entry i here is the input sent for button i.
    /// </summary>
    private static readonly UIInputType[] inputTypes =
    {
        UIInputType.Up, UIInputType.Down, UIInputType.Left, UIInputType.Right,
        UIInputType.Select, UIInputType.Back, UIInputType.Menu, UIInputType.Delete
    };

    private void Start()
    {
        if (firstMenu != null) firstMenu.Open();
    }

    private void Update()
    {
        if (SceneTransitioner.IsTransitioning()) return;

        UIMenu top = UIMenu.Top;

        if (top == null)
        {
            // No menu open: the buttons that open one
            if (Input.GetButtonDown("M_Menu")) OpenMenu(pauseMenu);
            else if (Input.GetButtonDown("M_Stats")) OpenMenu(statsMenu);
            else if (Input.GetButtonDown("M_Rune")) OpenMenu(runeMenu);

            return;
        }

        for (int i = 0; i < buttons.Length; i++)
        {
            if (Input.GetButtonDown(buttons[i]))
            {
                top.InputEvent(inputTypes[i]);
                return;
            }
        }
    }

    private void OpenMenu(UIMenu menu)
    {
        if (menu != null) menu.Open();
    }
}
