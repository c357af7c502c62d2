/*
 * Behaviour class with an empty body; it holds no state or logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpGuideMenu : MonoBehaviour
{
}
