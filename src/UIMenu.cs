/*
 * Keeps one static stack of open menus, shared by every menu. Open defocuses the current top,
 * pushes itself, then runs its open and focus hooks. Close removes itself, runs its defocus and
 * close hooks, raises OnClose and refocuses whatever is now on top.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMenu : MonoBehaviour
{
    public delegate void MenuEvent(UIMenu menu);
    public event MenuEvent OnClose;

    // Open menus, the top one last
    private static List<UIMenu> openMenus = new List<UIMenu>();

    public static UIMenu Top
    {
        get
        {
            // Menus of an unloaded scene are gone
            openMenus.RemoveAll(menu => menu == null);

            if (openMenus.Count == 0) return null;

            return openMenus[openMenus.Count - 1];
        }
    }

    protected virtual void Start()
    {
    }

    // Input comes from MenuInput
    protected virtual void Update()
    {
    }

    public void Open()
    {
        UIMenu below = Top;
        if (below != null) below.OnDefocusHandler();

        // Opening a menu that is already open adds it to the stack a second time.
        openMenus.Add(this);

        OnOpenHandler();
        OnFocusHandler();
    }

    public void Close()
    {
        // Removes the first entry for this menu wherever it sits, so closing a menu that is not on
        // top also refocuses a top menu that already had focus.
        openMenus.Remove(this);

        OnDefocusHandler();
        OnCloseHandler();

        if (OnClose != null) OnClose(this);

        // Give the focus back to the menu below
        UIMenu below = Top;
        if (below != null) below.OnFocusHandler();
    }

    protected virtual void OnOpenHandler()
    {
    }

    protected virtual void OnCloseHandler()
    {
    }

    protected virtual void OnFocusHandler()
    {
    }

    protected virtual void OnDefocusHandler()
    {
    }

    public virtual void InputEvent(UIInputType inputType)
    {
    }
}
