using System;
using UnityEngine;

/// <summary>
/// The coin (hint) bar; the end screen listens for a level unlocked with coins.
/// </summary>
public class CoinsBarMenu : MonoBehaviour
{
	public event Action unlockLevelSuccess;
}
