/// <summary>
/// Menu commands that the menus' InputEvent methods handle.
/// </summary>
public enum UIInputType
{
    Up,
    Down,
    Left,
    Right,
    Select,
    Back,
    Menu,
    Delete
}
