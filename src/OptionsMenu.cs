using UnityEngine;

/// <summary>
/// Slides to the scene's "OnScreenPosition" on Show and back to where it started on Hide.
/// </summary>
public class OptionsMenu : MonoBehaviour
{
	public ButtonScript backButton;

	private Vector3 offScreenPos;

	void Start()
	{
		offScreenPos = transform.position;
	}

	public void Show()
	{
		iTween.MoveTo(gameObject, GameObject.Find("OnScreenPosition").transform.position, 0.5f);
	}

	public void Hide()
	{
		iTween.MoveTo(gameObject, offScreenPos, 0.5f);
	}
}
