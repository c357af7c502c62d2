/*
 * Stat upgrade button that shows the level number, or swaps it for a max label when IsMaxed is
 * true.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsButton : UIButton
{
    [Header("Stat Info")]
    public GameObject maxText;
    public GameObject levelTextObj;
    public Text levelText;

    public int Level
    {
        set { levelText.text = value.ToString(); }
    }

    public bool IsMaxed
    {
        set
        {
            maxText.SetActive(value);
            levelTextObj.SetActive(!value);
        }
    }
}
