using UnityEngine;

/// <summary>
/// The level buttons, level n at index n - 1: an open level in the current mode is loaded, a locked
/// one does nothing.
/// </summary>
public class LevelSelectMenu : MonoBehaviour
{
	public ChooseWorldMenu worldMenu;
	public ChooseModeMenu modeMenu;
	public ButtonScript backButton;
	public ButtonScript[] levelButtons;

	void Start()
	{
		for (int i = 0; i < levelButtons.Length; i++)
		{
			int level = i + 1;
			levelButtons[i].TouchUpInside += (GameObject go) => {
				if (ProgressController.IsLevelAvailable(level, GameModeHelper.currentMode))
				{
					ProgressController.currentlyPlayedLevel = level;
					Loading.LoadLevel(LevelNameHelper.levelBinding[level - 1]);
				}
			};
		}
	}
}
