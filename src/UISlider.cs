/*
 * A button holding a value from 0 to 1 that list input moves by step.
 */
using UnityEngine;

public class UISlider : UIButton
{
    public float step = 0.1f;

    [SerializeField]
    private float value;

    public float Value
    {
        get { return value; }
        set { this.value = Mathf.Clamp01(value); }
    }
}
