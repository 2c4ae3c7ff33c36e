/*
 * Tracks level progress and ends a level. When a collider on layer 11 enters this object's
 * trigger, OnTriggerEnter raises LevelFinished, unlocks the next level and rates the bridge cost
 * against the level's gold, silver and bronze limits. It then saves the stars and shows the end
 * screen a second later. Unlock and star records live in PlayerPrefsMD5 under keys built from the
 * level number and mode. Each unlock value is derived from the device identifier's hash, and
 * IsLevelAvailable recomputes that value to compare it. The static isFinished flag stops the end
 * sequence from running twice until a command clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ProgressController : MonoBehaviour {

	/// <summary>
	/// Raised on every qualifying trigger entry, even while a tutorial is active, before the stars
	/// are rated.
	/// </summary>
	public event Action LevelFinished;

	public GameObject endScreen;
	GameObject guiGO;

	/// <summary>
	/// One-based: level n loads levelBinding[n - 1]. It is static, so it survives scene loads.
	/// </summary>
	public static int currentlyPlayedLevel = 0;

	public GameplayGUI gameplayGUI;

	/// <summary>
	/// Stars from the most recent finish, 0 to 3; showEndGame reads it after the delay.
	/// </summary>
	public int starNumber = 0;

	/// <summary>
	/// Counts levels 1 to 20 with any stars saved in the current mode.
	/// </summary>
	public static int GetNumberOfLevelsCompleted()
	{
		int nr = 0;
		for(int i=1;i< 21 ;i++)
		{
			if(GetStarsNumberForLevel(i, GameModeHelper.currentMode) > 0)
			{
				nr++;
			}
		}
		return nr;
	}

    /// <summary>
    /// Shared by every instance. It is set when a level finishes and cleared by each command and
    /// end-screen handler.
    /// </summary>
    private static bool isFinished = false;

	// -----------------------------------------------------------------------------
	public static int GetStarsNumberForLevel(int level, GameMode mode)
	{
		// Key example: level 4 in a mode whose value is 1 reads "StarsForLevel4WithMode1".
		int result = PlayerPrefsMD5.GetInt("StarsForLevel" + level + "WithMode" + (int)mode);
		
		return result;
	}
	
	// -----------------------------------------------------------------------------
	void Start () 
	{
		// In hard mode this object moves 100 units along x at start.
		if (GameModeHelper.currentMode == GameMode.HardMode)
			transform.position = new Vector3(transform.position.x + 100, transform.position.y, transform.position.z);

		// Both lookups need a scene object named GUI, and it must carry a GameplayGUI.
		gameplayGUI = GameObject.Find("GUI").GetComponent<GameplayGUI>();
		guiGO = GameObject.Find("GUI");
	}
	
	// -----------------------------------------------------------------------------
	public static void UnlockHardModeLevels()
	{
		// Writes unlock values for i from 0 through levelBinding.Length + 1, under keys of the
		// form "<i>mode<mode>".
		for(int i=0;i<=LevelNameHelper.levelBinding.Length + 1;i++)
		{
			int h = SystemInfo.deviceUniqueIdentifier.GetHashCode();
			// Example: for level 2 in a mode with value 1, j is 2 * 100000 * 1 + 11113 = 211113,
			// and the stored value is the hash modulo that; C# % keeps the hash's sign.
			int j = i * 100000 * (int)GameMode.HardMode + 11113;
			int k = h % j;
			PlayerPrefsMD5.SetInt(i.ToString()+"mode" + (int)GameMode.HardMode, k);
		}
	}

	// -----------------------------------------------------------------------------
	public static void UnlockEasyModeLevels()
	{
		for(int i=0;i<=LevelNameHelper.levelBinding.Length + 1;i++)
		{
			int h = SystemInfo.deviceUniqueIdentifier.GetHashCode();
			int j = i * 100000 * (int)GameMode.EasyMode + 11113;
			int k = h % j;
			PlayerPrefsMD5.SetInt(i.ToString()+"mode" + (int)GameMode.EasyMode, k);
		}
	}

	// -----------------------------------------------------------------------------
	public static void UnlockAllLevels()
	{
		// Same write as the two methods above, repeated for every GameMode value.
		foreach(GameMode k in GameMode.GetValues(typeof(GameMode)))
		{
			for(int i=0;i<=LevelNameHelper.levelBinding.Length + 1;i++)
			{
				Debug.Log("marked as available: " + i + " in mode" + k);
				int h = SystemInfo.deviceUniqueIdentifier.GetHashCode();
				int j = i * 100000 * (int)k + 11113;
				int l = h % j;
				PlayerPrefsMD5.SetInt(i.ToString()+"mode" + (int)k, l);
			}
		}

		Debug.Log("unlock all levels done");
	}

	// -----------------------------------------------------------------------------
	public static void LockAllLevels()
	{
		foreach(GameMode k in GameMode.GetValues(typeof(GameMode)))
		{
			// Stops before levelBinding.Length, so i can index levelBinding. It zeroes the unlock
			// and star values and deletes the saved-bridge key of the same form that SaveBridge
			// writes.
			for(int i=0;i<LevelNameHelper.levelBinding.Length;i++)
			{
				Debug.Log("marked as available: " + i + " in mode" + k);
				int h = SystemInfo.deviceUniqueIdentifier.GetHashCode();
				int j = i * 100000 * (int)k + 11113;
				int l = h % j;
				PlayerPrefsMD5.SetInt(i.ToString()+"mode" + (int)k, 0);
				PlayerPrefsMD5.SetInt("StarsForLevel" + i + "WithMode" + (int)k, 0);
				PlayerPrefsMD5.DeleteKey(LevelNameHelper.levelBinding[i]+"Mode"+(int)k);
			}
		}
	}
	
	/// <summary>
	/// Stores the same device-derived value that IsLevelAvailable recomputes, so a level marked
	/// here tests as available on this device.
	/// </summary>
	public static void MarkLevelAsAvailable(int level, GameMode mode)
	{
		Debug.Log("marked as available: " + level + " in mode" + mode);
		int h = SystemInfo.deviceUniqueIdentifier.GetHashCode();
		int j = level * 100000 * (int)mode + 11113;
		int k = h % j;
		PlayerPrefsMD5.SetInt(level.ToString()+"mode" + (int)mode, k);
	}
	
	public static void ReportStarsNumberForLevel(int level, GameMode mode, int stars)
	{
		// Writes only when the new count beats the one read for the current mode, so a replay
		// never lowers the record.
		if(stars > GetStarsNumberForLevel(level, GameModeHelper.currentMode))
		{
			PlayerPrefsMD5.SetInt("StarsForLevel" + level + "WithMode" + (int)mode, stars);
			Debug.Log("StarsForLevel" + level + "WithMode" + (int)mode);
		}
	}
	
	public static bool IsLevelAvailable(int level, GameMode mode)
	{
		// Level 1 is always open. Any other level needs its stored value to equal the recomputed
		// one, so a zero from LockAllLevels fails unless the computed value is also 0.
		if(level == 1)
		{
			return true;
		}
		int h = SystemInfo.deviceUniqueIdentifier.GetHashCode();
		int j = level * 100000 * (int)mode + 11113;
		int k = h % j;
		if (PlayerPrefsMD5.GetInt(level.ToString()+"mode" + (int)mode) == k)
		{
			return true;
		}
		return false;
	}

	// -----------------------------------------------------------------------------

	public void nextLevelCommand()
	{
		
		Debug.Log("opt1 - Next Level");
        // Clearing isFinished lets the next level's trigger finish again. The bridge is saved
        // under the current scene name before currentlyPlayedLevel advances.
        isFinished = false;
		SaveBridge();
		currentlyPlayedLevel++;
		Loading.LoadLevel (LevelNameHelper.levelBinding[currentlyPlayedLevel-1]);

	}
	// -----------------------------------------------------------------------------
	public void restartLevelCommand()
	{
		Debug.Log("opt2 - Once Again");
		// Replays through the GUI's run-test handler and then turns both interaction flags back
		// on.
		gameplayGUI.RunTestTUHandler(gameplayGUI.runTestBS.gameObject);
        isFinished = false;
		EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
		EngineUserInteraction.isUserInteractionEnabled = true;
	}
	// -----------------------------------------------------------------------------
	public void mainMenuCommand()
	{
		Debug.Log("opt3 - Main Menu");
		Globals.engine.bridge.SaveToPlayerPrefsMD5(Application.loadedLevelName + "Mode" + (int)GameModeHelper.currentMode);
        isFinished = false;
		SaveBridge();
		Loading.LoadLevel ("menu");
	}

	public void OnTriggerEnter(Collider other)
	{
        // Only layer 11 colliders count, and only once until isFinished is cleared.
        if (other.gameObject.layer == 11 && !isFinished )
		{		
			if(LevelFinished != null)
			{
				LevelFinished();
			}

			// While a Tutorial object exists and the tutorial is active, nothing after the event
			// runs: no unlock, no stars, and isFinished stays false.
			if(GameObject.Find("Tutorial") != null && Tutorial.isTutorialActive)
			{
				
			}
			else
			{
            isFinished = true;
            Debug.Log(GameModeHelper.currentMode);
			// The following level is unlocked before stars are judged, so it opens even when the
			// cost earns no star.
			MarkLevelAsAvailable(currentlyPlayedLevel+1, GameModeHelper.currentMode);

            Debug.Log(gameplayGUI.bridgeCost);
            Debug.Log(Application.loadedLevelName);
            Debug.Log(LevelNameHelper.levels);
            Debug.Log (LevelNameHelper.levels[Application.loadedLevelName].gold);
            starNumber = 0;
			// Limits are checked from cheapest up: with gold 1000, silver 1500 and bronze 2000, a
			// cost of 1200 gives 2 stars and 2500 gives 0.
			if(gameplayGUI.bridgeCost <= LevelNameHelper.levels[Application.loadedLevelName].gold)
			{
					starNumber = 3;
			}
			else if(gameplayGUI.bridgeCost <= LevelNameHelper.levels[Application.loadedLevelName].silver)
				{
					starNumber = 2;
				}
			else if(gameplayGUI.bridgeCost <= LevelNameHelper.levels[Application.loadedLevelName].bronze)
					{
						starNumber = 1;
					}
			ReportStarsNumberForLevel(currentlyPlayedLevel, GameModeHelper.currentMode, starNumber);
			Debug.Log("saving " + starNumber + " stars for level " + currentlyPlayedLevel + "on mode " + GameModeHelper.currentMode);
			List<string> options = new List<string>(); 
			
			// On the last level there is no "Next Level" option, and the handler list below skips
			// it too. This keeps options and handlers index-aligned, as MsgBox.DisplayMsgBox
			// requires.
			if (currentlyPlayedLevel != LevelNameHelper.levelBinding.Length)
			{
				options.Add("Next Level");
			}
			
			options.Add("Once Again");
			options.Add("Main Menu");
			
			List<TouchEventHandler> touchDownEventHandlers = new List<TouchEventHandler>();
			
			if (currentlyPlayedLevel != LevelNameHelper.levelBinding.Length)
			{
				touchDownEventHandlers.Add(delegate(GameObject go1)
				                           {
					Debug.Log("opt1 - Next Level");
                    isFinished = false;
					SaveBridge();
					currentlyPlayedLevel++;
					Application.LoadLevel(LevelNameHelper.levelBinding[currentlyPlayedLevel-1]);

				});
			}
			
			touchDownEventHandlers.Add(delegate(GameObject go1)
			                           {
				Debug.Log("opt2 - Once Again");
				gameplayGUI.RunTestTUHandler(gameplayGUI.runTestBS.gameObject);
                isFinished = false;
			});
			
			touchDownEventHandlers.Add(delegate(GameObject go1)
			                           {
				Debug.Log("opt3 - Main Menu");
				Globals.engine.bridge.SaveToPlayerPrefsMD5(Application.loadedLevelName + "Mode" + (int)GameModeHelper.currentMode);
                isFinished = false;
				SaveBridge();
				Application.LoadLevel("menu");
			});
			
			string msg = "Congratulations. You Did it!";
			if (currentlyPlayedLevel == LevelNameHelper.levelBinding.Length)
			{
				msg = "Congratulations. You compleated all levels!";
			}

			Debug.Log("number of stars: " + starNumber);

			gameplayGUI.hideGUI();
			// showEndGame is invoked by name one second later, so renaming that method breaks this
			// call.
			Invoke("showEndGame", 1f);
			// Runs after ReportStarsNumberForLevel, so the count includes this level when it
			// earned at least one star.
			ReportAchievementIfEarned();
            }
		}
	}

	private void showEndGame()
	{
		// show the "Good Job!" popup for fewer than three stars in level 3
		if (currentlyPlayedLevel == 3 && starNumber < 3 && starNumber > 0 &&
			PlayerPrefsMD5.GetInt("GoodJobAlreadyShown") < 1)
		{
			// The flag is written before showing, so this popup appears at most once while the
			// flag stays stored.
			PlayerPrefsMD5.SetInt("GoodJobAlreadyShown", 1);
			gameplayGUI.ShowThreeStarsSolution();
		}
		// otherwise, show the regular end game popup
		else
		{
			// EndGameGUI on endScreen receives the star count, which may be 0.
			endScreen.GetComponent<EndGameGUI>().TryShowEndPopup(starNumber);
		}
	}

	private void ReportAchievementIfEarned()
	{
		// Nothing is reported unless the local Social user is signed in.
		if (!Social.localUser.authenticated)
			return;

		#region Using Google Play Services

		// A milestone is reported only when the count equals exactly 1, 5, 10, 15 or 20, so
		// finishing a sixth level reports nothing; the count is recomputed for each comparison.
		if (GetNumberOfLevelsCompleted() == 1)
		{
			Social.ReportProgress("BridgeEngineerLevelAccomplished1", 100, (bool obj) => {
					Debug.Log("[GC] Reported 1 level completed");
				});
		}
		else if (GetNumberOfLevelsCompleted() == 5)
		{
			Social.ReportProgress("BridgeEngineerFiveLevelsCompleted", 100, (bool obj) => {
				Debug.Log("[GC] Reported 5 level completed");
			});
		}
		else if (GetNumberOfLevelsCompleted() == 10)
		{
			Social.ReportProgress("BridgeEngineerTenLevelsCompleted", 100, (bool obj) => {
				Debug.Log("[GC] Reported 10 level completed");
			});
		}
		else if (GetNumberOfLevelsCompleted() == 15)
		{
			Social.ReportProgress("BridgeEngineerFifteenLevelsCompleted", 100, (bool obj) => {
				Debug.Log("[GC] Reported 15 level completed");
			});
		}
		else if (GetNumberOfLevelsCompleted() == 20)
		{
			Social.ReportProgress("BridgeEngineerGameFinished", 100, (bool obj) => {
				Debug.Log("[GC] Reported 20 level completed");
			});
		}

		#endregion
	}

	// ----------------------------------------------------------------
	private void SaveBridge()
	{
		// The key has the form "<scene name>Mode<mode value>", the same form LockAllLevels
		// deletes.
		Globals.engine.bridge.SaveToPlayerPrefsMD5(Application.loadedLevelName + "Mode" + (int)GameModeHelper.currentMode);
	}
}
