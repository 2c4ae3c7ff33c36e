using UnityEngine;

/// <summary>
/// The panel of icons for other games; the end screen keeps references to its two panels.
/// </summary>
public class IconsInMenu : MonoBehaviour
{
}
