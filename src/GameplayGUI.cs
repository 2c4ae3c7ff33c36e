using UnityEngine;

/// <summary>
/// The level's buttons, on the "GUI" object: the Test button starts and stops the test run, the
/// others undo, clear, pick the material, show the grid or the help labels, open the hint menu
/// over the level (its back button returns to where it was opened from) and go to the menu.
/// </summary>
public class GameplayGUI : MonoBehaviour
{
	public ConstraintType activeConstrainType = ConstraintType.Wood;
	public ButtonScript runTestBS;
	public ButtonScript undoBS;
	public ButtonScript clearAllBS;
	public ButtonScript materialBS;
	public ButtonScript gridBS;
	public ButtonScript helpBS;
	public ButtonScript hintBS;
	public ButtonScript mainMenuBS;
	public ButtonScript hintBackBS;
	public GameObject hintMenu;
	public GameObject grid;
	public HelpTexts helpTexts;

	/// <summary>
	/// Where the hint menu was opened from, so it can return there.
	/// </summary>
	public string lastHintScreen = "";
	public int hintOnScene = 0;
	public int maxHintsAvailableForLevel = 3;
	public bool isSimulation = false;

	public int bridgeCost
	{
		get { return Globals.engine.bridge.cost; }
	}

	void Start()
	{
		// An end screen turns building off, and statics outlive a scene load: a level starts with
		// building and input allowed.
		EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
		EngineUserInteraction.isUserInteractionEnabled = true;
		grid.SetActive(PlayerPrefsMD5.GetInt("gridState") == 1);
		helpTexts.gameObject.SetActive(false);

		runTestBS.TouchUpInside += RunTestTUHandler;
		undoBS.TouchUpInside += (GameObject go) => Globals.engine.engineUserInteractions.Undo();
		clearAllBS.TouchUpInside += (GameObject go) => Globals.engine.engineUserInteractions.RemoveAllConstraints();
		materialBS.TouchUpInside += (GameObject go) => {
			activeConstrainType = activeConstrainType == ConstraintType.SteelCable ? ConstraintType.Wood : activeConstrainType + 1;
			materialBS.GetComponentInChildren<TextMesh>().text = activeConstrainType.ToString().ToUpper();
		};
		gridBS.TouchUpInside += (GameObject go) => {
			grid.SetActive(!grid.activeSelf);
			PlayerPrefsMD5.SetInt("gridState", grid.activeSelf ? 1 : 0);
		};
		helpBS.TouchUpInside += (GameObject go) => {
			helpTexts.gameObject.SetActive(!helpTexts.gameObject.activeSelf);
			if (helpTexts.gameObject.activeSelf)
				helpTexts.ArrangeTexts();
		};
		hintBS.TouchUpInside += (GameObject go) => {
			lastHintScreen = "";
			showHintButtonHandler();
		};
		mainMenuBS.TouchUpInside += (GameObject go) => GameObject.Find("Finish").GetComponent<ProgressController>().mainMenuCommand();
		hintBackBS.TouchUpInside += HintBackTUHandler;
	}

	/// <summary>
	/// Closes the hint menu and returns where it was opened from: the end screen as it was, the
	/// end screen of the finish that showed the three-star solution, or the level.
	/// </summary>
	void HintBackTUHandler(GameObject go)
	{
		hintMenu.SetActive(false);
		ProgressController progress = GameObject.Find("Finish").GetComponent<ProgressController>();
		if (lastHintScreen == "end")
			progress.endScreen.SetActive(true);
		else if (lastHintScreen == HintHelper.EXTREME_SOLUTION_SUFIX)
			progress.endScreen.GetComponent<EndGameGUI>().TryShowEndPopup(progress.starNumber);
	}

	public void RunTestTUHandler(GameObject go)
	{
		if (!isSimulation)
		{
			isSimulation = true;
			Globals.engine.engineUserInteractions.StartSimulation();
		}
		else
		{
			isSimulation = false;
			Globals.engine.engineUserInteractions.StopSimulation();
		}
	}

	/// <summary>
	/// Hides the buttons; the "GUI" object itself stays active, as others find it by name.
	/// </summary>
	public void hideGUI()
	{
		foreach (Transform child in transform)
			child.gameObject.SetActive(false);
	}

	public void showGUI()
	{
		foreach (Transform child in transform)
		{
			if (child.gameObject != hintMenu)
				child.gameObject.SetActive(true);
		}
	}

	public void showHintButtonHandler()
	{
		hintMenu.SetActive(true);
	}

	/// <summary>
	/// Opens the hint menu on the level's three-star solution, which becomes available for this
	/// level and mode.
	/// </summary>
	public void ShowThreeStarsSolution()
	{
		HintHelper.MarkHintAsAvailable(ProgressController.currentlyPlayedLevel, HintHelper.EXTREME_SOLUTION_SUFIX, GameModeHelper.currentMode);
		lastHintScreen = HintHelper.EXTREME_SOLUTION_SUFIX;
		hintMenu.SetActive(true);
	}
}
