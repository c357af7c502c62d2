/*
 * A menu control that shows its focus by turning a highlight object on or off.
 */
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public GameObject highlight;

    public void Focus()
    {
        highlight.SetActive(true);
    }

    public void Defocus()
    {
        highlight.SetActive(false);
    }
}
