/*
 * Drives the menu scene through taps, waits, keys and popup answers, and checks where the menus
 * end up, which rate button is shown, what PlayerPrefsMD5 stores and what the plugin layer logs. A
 * world1 position of (-270, 20, 0) marks the world menu as fully slid in, and Vector3.zero marks
 * the mode, level-select or store menu as on screen. Every Game.Start begins afresh, so one test
 * can compare several starts.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Taps the first world and then Normal, with waits long enough for each slide to finish.
	/// </summary>
	static readonly string[] ToLevelSelect = { "wait 1.5", "tap world1", "wait 0.8", "tap normalButton", "wait 0.5" };

	static string RateButtonAfterStart(string param, string value)
	{
		Game.Start("menu", "param " + param + " " + value, "wait 1.5");
		GameObject v1 = Game.Find("rateButton_v1"), v2 = Game.Find("rateButton_v2");
		// Returns the label of version 1 when it is active, otherwise 'v2' or 'none', so one
		// string covers all three outcomes.
		return v1.activeSelf ? Game.Find("rateButton_v1/ver1/label2").GetComponent<exSpriteFont>().text : v2.activeSelf ? "v2" : "none";
	}

	[Fact]
	public void FirstStartSlidesTheMenuInAndChoosesTheRateButton()
	{
		Assert.Equal("GET\n1 FREE\nHINT", RateButtonAfterStart("rateMe_hint_hintAmount", "1"));
		Assert.Equal(new Vector3(-270, 20, 0), Game.Find("world1").transform.position);
		Assert.Equal(1, PlayerPrefsMD5.GetInt("firstLaunch"));
		Assert.Equal(1, PlayerPrefsMD5.GetInt("gridState"));
		// The hint amount picks the button and shapes its text: 4 gives 'HINTS', 1 gives 'HINT',
		// and 0 falls back to the second version.
		Assert.Equal("GET\n4 FREE\nHINTS", RateButtonAfterStart("rateMe_hint_hintAmount", "4"));
		Assert.Equal("v2", RateButtonAfterStart("rateMe_hint_hintAmount", "0"));
		// Either setting hides both rate buttons.
		Assert.Equal("none", RateButtonAfterStart("RTA_BUTTON_DISABLE", "TRUE"));
		Assert.Equal("none", RateButtonAfterStart("IS_IN_REVIEW", "TRUE"));
	}

	[Fact]
	public void MenuLoadedAgainSlidesInWithoutWaitingAndShowsAnAdvert()
	{
		// The second menu load is checked mid-slide: after 0.2 s world1 is still moving and one
		// second later it is in place, with one advert request per menu load.
		Game.Start("menu", "wait 1.5", "load menu", "wait 0.2");
		Assert.NotEqual(new Vector3(-270, 20, 0), Game.Find("world1").transform.position);
		Game.Do("wait 1");
		Assert.Equal(new Vector3(-270, 20, 0), Game.Find("world1").transform.position);
		Assert.Equal(2, EngineHost.Log.FindAll(l => l == "[PluginManager] ShowAdIfPossible").Count);
	}

	[Fact]
	public void MenusLeadToEachOtherAndBack()
	{
		Game.Start("menu", "wait 1.5", "tap world1", "wait 0.7");
		Assert.Equal(Vector3.zero, Game.Find("ModeMenu").transform.position);
		Assert.True(Game.Find("modeBackButton").activeInHierarchy);
		Game.Do("tap hardButton", "wait 0.8");
		Assert.Equal(GameMode.HardMode, GameModeHelper.currentMode);
		Assert.Equal(Vector3.zero, Game.Find("LevelSelect").transform.position);
		Assert.True(Game.Find("LevelSelect/Icons/icon1").activeSelf);
		Game.Do("tap levelBackButton", "wait 0.7");
		Assert.Equal(Vector3.zero, Game.Find("ModeMenu").transform.position);
		Assert.True(Game.Logged("[PluginManager] HideBanner"));
		Game.Do("tap modeBackButton", "wait 1.2");
		Assert.Equal(new Vector3(-270, 20, 0), Game.Find("world1").transform.position);
		Game.Do("tap storeButton", "wait 0.6");
		Assert.Equal(Vector3.zero, Game.Find("StoreMenu").transform.position);
		// Without paid purchases the deluxe pack fails, is logged and opens no level; after
		// TestOnlyPayPurchases the hard-mode purchase stores hardModeUnlocked.
		Game.Do("tap deluxePackButton", "wait 0.1");
		Assert.True(Game.Logged("LogEvent PurchaseFailed_INAPP_DeluxePack"));
		Assert.False(ProgressController.IsLevelAvailable(2, GameMode.NormalMode));
		PluginManager.TestOnlyPayPurchases();
		Game.Do("tap hardModeButton", "wait 0.1");
		Assert.Equal(1, PlayerPrefsMD5.GetInt("hardModeUnlocked"));
		Game.Do("tap storeBackButton", "wait 0.6");
		Assert.Equal(new Vector3(0, -3000, 0), Game.Find("StoreMenu").transform.position);
		Game.Do("key Escape");
		Assert.True(Game.Find("blockColider").activeSelf);
	}

	[Fact]
	public void LevelSelectPagesByArrowsAndDrags()
	{
		Game.Start("menu", ToLevelSelect);
		Transform levels = Game.Find("levels").transform;
		Assert.False(Game.Find("leftArrow").activeSelf);
		Game.Do("tap rightArrow", "wait 1.1", "tap rightArrow", "wait 1.1", "tap rightArrow", "wait 1.1");
		Assert.Equal(-2940, levels.localPosition.x, 1);
		Assert.False(Game.Find("rightArrow").activeSelf);
		// A 100-pixel drag to the right moves the strip from -2940 to -2040, one page of 900,
		// while the 10-pixel drag below changes nothing.
		Game.Do("down 300 300", "drag 400 300", "up 400 300", "wait 1.1");
		Assert.Equal(-2040, levels.localPosition.x, 1);
		Game.Do("down 400 300", "drag 410 300", "up 410 300", "wait 1.1");
		Assert.Equal(-2040, levels.localPosition.x, 1);
	}

	[Fact]
	public void OpenLevelLoadsAndLevelSelectButtonComesBackToIt()
	{
		Game.Start("menu", ToLevelSelect);
		// Level 2 is closed on a fresh start, so tapping it stays in the menu.
		Game.Do("tap level2");
		Assert.Equal("menu", Application.loadedLevelName);
		Game.Do("tap level1");
		Assert.Equal("Forest1", Application.loadedLevelName);
		Assert.Equal(1, ProgressController.currentlyPlayedLevel);
		// After a test run the LevelSelect button returns to the menu with the level select
		// already shown and world1 parked at y = -280.
		Game.Do("tap TestButton", "wait 5", "tap LevelSelect", "wait 0.5");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal(Vector3.zero, Game.Find("LevelSelect").transform.position);
		Assert.Equal(new Vector3(-270, -280, 0), Game.Find("world1").transform.position);
		Game.Do("tap levelBackButton", "wait 0.7", "tap modeBackButton", "wait 1.2");
		Assert.Equal(new Vector3(-270, 20, 0), Game.Find("world1").transform.position);
	}

	[Fact]
	public void BackKeyAsksBeforeQuittingFromTheWorldMenuOnly()
	{
		// Escape on the mode menu opens no popup; only the world menu asks, and only YES requests
		// a quit.
		Game.Start("menu", "wait 1.5", "tap world1", "wait 0.8", "key Escape");
		Assert.False(Game.Logged("ShowPopup"));
		Game.Do("tap modeBackButton", "wait 1", "key Escape", "popup NO");
		Assert.True(Game.Logged("[PluginManager] ShowPopup \"Exit Game\" \"Do you want to exit the game?\" [YES, NO]"));
		Assert.False(EngineHost.QuitRequested);
		Game.Do("key Escape", "popup YES");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void RateButtonsUseTheDialogOnceThenPayAndOpenTheStore()
	{
		// Choosing RATE pays the configured 2 coins and swaps in the second button.
		Game.Start("menu", "param rateMe_hint_hintAmount 2", "wait 1.5", "tap rateButton_v1");
		Assert.True(Game.Logged("ShowRateThisApp"));
		Game.Do("popup RATE", "wait 0.6");
		Assert.Equal(2, PlayerPrefsMD5.GetInt("coins"));
		Assert.True(Game.Find("rateButton_v2").activeSelf);
		// After LATER, the next tap skips the dialog, still pays 2 coins, sets GameRated and opens
		// the store.
		Game.Start("menu", "param rateMe_hint_hintAmount 2", "wait 1.5", "tap rateButton_v1", "popup LATER", "tap rateButton_v1", "tap moreGamesButton");
		Assert.Equal(2, PlayerPrefsMD5.GetInt("coins"));
		Assert.Equal(1, PlayerPrefsMD5.GetInt("GameRated"));
		Assert.True(Game.Find("rateButton_v2").activeSelf);
		Assert.True(Game.Logged("[PluginManager] DisplayAppInStore"));
		Assert.True(Game.Logged("[PluginManager] ShowMoreGames"));
		// A hint amount that is not a number still lets the second tap set GameRated.
		Game.Start("menu", "param rateMe_hint_hintAmount x", "wait 1.5", "tap rateButton_v1", "popup LATER", "tap rateButton_v1");
		Assert.Equal(1, PlayerPrefsMD5.GetInt("GameRated"));
	}
}
