/*
 * A vertical menu built from its UIButton children. Up and down move the focus and wrap at the
 * ends. Select on a plain button, or left and right on a slider, is reported to HandleUIEvent,
 * which subclasses override.
 */
using UnityEngine;

public class UIList : UIMenu
{
    private UIButton[] controls;
    private int focusedIndex;

    // The child buttons and sliders, top to bottom
    protected UIButton[] Controls
    {
        get
        {
            // Found once, inactive children included, and cached, so buttons added later are not
            // picked up.
            if (controls == null) controls = GetComponentsInChildren<UIButton>(true);

            return controls;
        }
    }

    /// <summary>
    /// Needs at least one control, since element 0 is always focused.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < Controls.Length; i++) Controls[i].Defocus();

        focusedIndex = 0;
        Controls[focusedIndex].Focus();
    }

    public virtual void HandleUIEvent(UIEvent uiEvent)
    {
    }

    public override void InputEvent(UIInputType inputType)
    {
        UIButton control = Controls[focusedIndex];
        UISlider slider = control as UISlider;

        switch (inputType)
        {
            case UIInputType.Up:
            case UIInputType.Down:
                control.Defocus();

                // Wrap around the ends
                focusedIndex += (inputType == UIInputType.Down) ? 1 : -1;
                // Adding the length keeps the index non-negative: going up from 0 among four
                // controls gives (-1 + 4) % 4 = 3, the last one.
                focusedIndex = (focusedIndex + Controls.Length) % Controls.Length;

                Controls[focusedIndex].Focus();
                break;
            case UIInputType.Select:
                if (slider != null) break;

                HandleUIEvent(new UIEvent { controlName = control.gameObject.name });
                break;
            case UIInputType.Left:
            case UIInputType.Right:
                if (slider == null) break;

                // The slider clamps the new value to 0..1, so stepping past an end reports the
                // clamped value.
                slider.Value += (inputType == UIInputType.Right) ? slider.step : -slider.step;

                HandleUIEvent(new UIEvent { controlName = slider.gameObject.name, floatValue = slider.Value });
                break;
        }
    }
}
