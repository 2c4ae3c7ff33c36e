using UnityEngine;

/// <summary>
/// Lives on a scene's "Tutorial" object; the flag is true while that object is active.
/// </summary>
public class Tutorial : MonoBehaviour
{
	public static bool isTutorialActive = false;

	void OnEnable()
	{
		isTutorialActive = true;
	}

	void OnDisable()
	{
		isTutorialActive = false;
	}
}
