using UnityEngine;

public class UIButton : MonoBehaviour
{
    public GameObject highlight;

    public void Focus()
    {
        if (highlight != null) highlight.SetActive(true);
    }

    public void Defocus()
    {
        if (highlight != null) highlight.SetActive(false);
    }
}
