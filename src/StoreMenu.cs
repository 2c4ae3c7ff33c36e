using UnityEngine;

/// <summary>
/// Slides to the scene's "OnScreenPosition" on Show and back to where it started on Hide; backTo
/// names the menu its Back returns to.
/// </summary>
public class StoreMenu : MonoBehaviour
{
	public ButtonScript backButton;
	public string backTo = "mainMenu";

	private Vector3 offScreenPos;

	void Start()
	{
		offScreenPos = transform.position;
	}

	public void Show(string backTo)
	{
		this.backTo = backTo;
		iTween.MoveTo(gameObject, GameObject.Find("OnScreenPosition").transform.position, 0.5f);
	}

	public void Hide()
	{
		iTween.MoveTo(gameObject, offScreenPos, 0.5f);
	}
}
