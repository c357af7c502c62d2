/// <summary>
/// Names the control that fired and, for sliders, its new value.
/// </summary>
public class UIEvent
{
    public string controlName;
    public float floatValue;
}
