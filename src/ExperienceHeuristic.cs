/*
 * Experience needed grows as 2 + 2·n·ln n, rounded: level 1 needs 2 and level 10 needs 48.
 */
using UnityEngine;

public class ExperienceHeuristic
{
    static public int ExperienceNeeded(int level)
    {
        return nlognHeuristic(level);
    }

    static private int nlognHeuristic(int level)
    {
        return 2 + Mathf.RoundToInt(2 * level * Mathf.Log(level));
    }
}
