using System;
using UnityEngine;

/// <summary>
/// The four world buttons; each raises worldChoosen with its world, 1 to 4.
/// </summary>
public class ChooseWorldMenu : MonoBehaviour
{
	public ButtonScript[] worldButtons;

	public event Action<int> worldChoosen;

	void Start()
	{
		for (int i = 0; i < worldButtons.Length; i++)
		{
			int world = i + 1;
			worldButtons[i].TouchUpInside += (GameObject go) => {
				if (worldChoosen != null)
					worldChoosen(world);
			};
		}
	}
}
