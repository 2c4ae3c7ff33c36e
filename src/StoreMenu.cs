using UnityEngine;

/// <summary>
/// Slides to the scene's "OnScreenPosition" on Show and back to where it started on Hide; backTo
/// names the menu its Back returns to. Its product buttons buy through IAPManager.
/// </summary>
public class StoreMenu : MonoBehaviour
{
	public ButtonScript backButton;
	public ButtonScript deluxePackButton;
	public ButtonScript unlockAllLevelsButton;
	public ButtonScript easyModeButton;
	public ButtonScript hardModeButton;
	public string backTo = "mainMenu";

	private Vector3 offScreenPos;

	void Start()
	{
		offScreenPos = transform.position;
		deluxePackButton.TouchUpInside += (GameObject go) => IAPManager.Instance.PurchaseProduct("INAPP_DeluxePack", null);
		unlockAllLevelsButton.TouchUpInside += (GameObject go) => IAPManager.Instance.PurchaseProduct("INAPP_UnlockAllLevels", null);
		easyModeButton.TouchUpInside += (GameObject go) => IAPManager.Instance.PurchaseProduct("INAPP_EasyMode", null);
		hardModeButton.TouchUpInside += (GameObject go) => IAPManager.Instance.PurchaseProduct("INAPP_HardMode", null);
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
