using UnityEngine;

/// <summary>
/// The level's buttons, on the "GUI" object: the Test button starts and stops the test run, the
/// hint menu opens over the level.
/// </summary>
public class GameplayGUI : MonoBehaviour
{
	public ConstraintType activeConstrainType = ConstraintType.Wood;
	public ButtonScript runTestBS;
	public GameObject hintMenu;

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
		runTestBS.TouchUpInside += RunTestTUHandler;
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
