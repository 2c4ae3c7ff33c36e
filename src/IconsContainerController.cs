using UnityEngine;

/// <summary>
/// Shows or hides its icons (its children) after a delay.
/// </summary>
public class IconsContainerController : MonoBehaviour
{
	public void ShowIcons(float delay)
	{
		Invoke("ShowNow", delay);
	}

	public void HideIcons(float delay)
	{
		Invoke("HideNow", delay);
	}

	void ShowNow()
	{
		SetIcons(true);
	}

	void HideNow()
	{
		SetIcons(false);
	}

	void SetIcons(bool visible)
	{
		foreach (Transform icon in transform)
			icon.gameObject.SetActive(visible);
	}
}
