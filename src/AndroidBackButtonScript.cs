/*
 * Asks for confirmation through a native popup when the back (Escape) key is pressed on the world
 * menu, and quits if the player chooses the first button.
 */
using UnityEngine;

public class AndroidBackButtonScript : MonoBehaviour {

	public MenuManager menuManager;
	
	readonly string closeGamePopupTitle = "Exit Game";
	readonly string closeGamePopupText = "Do you want to exit the game?";
	readonly string[] closeGamePopupButtons = new string[] {"YES", "NO"};
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(menuManager.activeMenu == "worldMenu") {
				HandleBackButton();
			}
		}
	}
	
	void HandleBackButton() {
		Debug.Log("Close Game Popup!");
		OpenCloseGamePopup();
	}
	
	void OpenCloseGamePopup() {
		// The click handler is added just before showing the popup and removes itself on the first
		// click, so each popup is answered once.
		PluginManager.PopupButtonClickEvent += HandlePluginManagerPopupButtonClickEvent;
		PluginManager.ShowPopup(closeGamePopupTitle,closeGamePopupText,closeGamePopupButtons);
	}
	
	void HandlePluginManagerPopupButtonClickEvent(string value)
	{
		PluginManager.PopupButtonClickEvent -= HandlePluginManagerPopupButtonClickEvent;
		// Only the first button, "YES", quits.
		if(value == closeGamePopupButtons[0]) {
			Application.Quit();
		}
	}
}
