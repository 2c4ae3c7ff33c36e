/*
 * Exercises the end-of-level screen of Forest1 and its buttons. EndScreen builds a one-road
 * bridge, saves it to history, starts the test run and puts the vehicle either past the gap or
 * below the road, then waits for the panel. The tests tap its buttons and check level loading, the
 * unlock menu with purchases and videos, restarting, leaving for the menu, the hint badge, the
 * store slide, the rate button and sharing. Plugin test switches such as TestOnlyPayPurchases and
 * TestOnlyVideoAnswer, and "param" commands, set up the outcome before the taps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EndScreenTests
{
	static MapObject Bridge { get { return Game.Find("Bridge").GetComponent<MapObject>(); } }
	static GameObject Panel { get { return Game.Find("EndScreen/parent"); } }

	/// <summary>Level 1 finished with a 128-cost road (3 stars), or failed in the water; the end screen is up.</summary>
	static void EndScreen(bool success, params string[] before)
	{
		Game.Start("Forest1", before);
		// The road joins the level's first point to a new point at (192, 128) in wood, and it is
		// saved to history before the run.
		Bridge.AddConstraint(Bridge.particlePoints[0], Bridge.AddParticlePoint(new Vector2(192, 128)), Refs.MaterialsConfiguration.wood, true);
		Refs.History.SaveBridge();
		// (420, 160) is past the gap, (192, -50) is below the road, and the 1.1 second wait lets
		// the end screen appear.
		Game.Do("tap TestButton", success ? "move VehicleForest(Clone) 420 160" : "move VehicleForest(Clone) 192 -50", "wait 1.1");
	}

	[Fact]
	public void NextLevelLoadsItOrOpensTheUnlockMenu()
	{
		EndScreen(true, "tap NextLevel");
		Game.Do("tap NextLevel");
		// On success NextLevel loads Forest2 as level 2, and the Forest1 bridge is saved under
		// "Forest1Mode0".
		Assert.Equal("Forest2", Application.loadedLevelName);
		Assert.Equal(2, ProgressController.currentlyPlayedLevel);
		Assert.NotEqual("", PlayerPrefsMD5.GetString("Forest1Mode0"));
		Game.Do(BuildTests.Beam(64, 128, 192, 128));
		Assert.Equal(128, Bridge.cost);
		EndScreen(false);
		// After a failure NextLevel stays in Forest1: it hides the panel, opens the unlock menu at
		// full scale with the video offer and hides the banner.
		Game.Do("tap NextLevel");
		Assert.Equal("Forest1", Application.loadedLevelName);
		Assert.False(Panel.activeSelf);
		Assert.Equal(Vector3.one, Game.Find("unlockMenu").transform.localScale);
		Assert.True(Game.Find("UnlockForVideo").activeInHierarchy);
		Assert.True(Game.Logged("[PluginManager] HideBanner"));
		// Once level 2 is marked available, NextLevel loads it directly.
		ProgressController.MarkLevelAsAvailable(2, GameMode.NormalMode);
		Game.Do("tap UnlockCancel", "tap NextLevel");
		Assert.Equal("Forest2", Application.loadedLevelName);
	}

	[Fact]
	public void UnlockMenuBuysOrWatchesOnlyWhenPaid()
	{
		EndScreen(false, "wait 0");
		// With no paid answer switched on, both the deluxe pack and the unlock-all purchases fail
		// and the scene stays Forest1.
		Game.Do("tap NextLevel", "tap UnlockAll", "tap UnlockAllLevels", "wait 0.1");
		Assert.True(Game.Logged("LogEvent PurchaseFailed_INAPP_DeluxePack"));
		Assert.True(Game.Logged("LogEvent PurchaseFailed_INAPP_UnlockAllLevels"));
		Assert.Equal("Forest1", Application.loadedLevelName);
		Game.Do("tap UnlockForVideo", "wait 0.1");
		Assert.True(Game.Find("noCoinsLabel").activeInHierarchy);
		Assert.False(Game.Find("backButtonBG").activeSelf);
		Game.Do("tap ok");
		Assert.True(Game.Find("UnlockAll").activeInHierarchy);
		Game.Do("tap UnlockCancel");
		Assert.True(Panel.activeSelf);
		Assert.False(Game.Find("unlockMenu").activeSelf);
		// The wait lets the end screen's icons come back after the unlock menu closes.
		Game.Do("wait 1.3");
		Assert.True(Game.Find("IconsLeft/icon").activeSelf);

		EndScreen(false);
		PluginManager.TestOnlyPayPurchases();
		// A paid unlock-all loads Forest2 and opens every level, up to hard level 20.
		Game.Do("tap NextLevel", "tap UnlockAllLevels", "wait 0.1");
		Assert.Equal("Forest2", Application.loadedLevelName);
		Assert.True(ProgressController.IsLevelAvailable(20, GameMode.HardMode));

		EndScreen(false);
		PluginManager.TestOnlyVideoAnswer("watched");
		// A watched video unlocks only the next level: 2 but not 3.
		Game.Do("tap NextLevel", "tap UnlockForVideo", "wait 1.2");
		Assert.Equal("Forest2", Application.loadedLevelName);
		Assert.True(ProgressController.IsLevelAvailable(2, GameMode.NormalMode));
		Assert.False(ProgressController.IsLevelAvailable(3, GameMode.NormalMode));
	}

	[Fact]
	public void OnceAgainGoesBackToTheBridgeAsBuilt()
	{
		EndScreen(true);
		string built = Bridge.Save();
		Game.Do("tap Restart");
		Assert.False(Game.Find("EndScreen").activeSelf);
		Assert.True(Game.Find("GUI/TestButton").activeSelf);
		Assert.Equal(built, Bridge.Save());
		Assert.True(EngineUserInteraction.isBuildingAndDestroyingAllowed);
		Game.Do("down 500 400", "drag 450 350", "up 450 350");
		// The camera pan here ends at z -500, against -400 after the zoom in the build tests.
		Assert.Equal(new Vector3(242, 210, -500), Camera.main.transform.position);
		Game.Do("tap TestButton", "move VehicleForest(Clone) 420 160", "wait 1.1");
		Assert.True(Game.Find("EndScreen/parent/succesLabel").activeInHierarchy);
		// Calling restart directly also hides the end screen and re-enables user interaction.
		Game.Find("EndScreen").GetComponent<EndGameGUI>().restart();
		Assert.False(Game.Find("EndScreen").activeSelf);
		Assert.True(EngineUserInteraction.isUserInteractionEnabled);
	}

	[Fact]
	public void MainMenuSavesTheBridgeAndLeaves()
	{
		EndScreen(true);
		Game.Do("tap EndScreen/parent/MainMenu");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.False(EndGameGUI.quitToLevels);
		Assert.NotEqual("", PlayerPrefsMD5.GetString("Forest1Mode0"));
	}

	[Fact]
	public void HintButtonOpensTheHintMenuAndShowsItsBadge()
	{
		EndScreen(false);
		// A failed run shows the "1/3" badge and a pulsing hint button; opening the hint menu from
		// here records "end" as the last hint screen, and back returns to the fail panel.
		Assert.Equal("1/3", Game.Find("HintButton/ver1/label").GetComponent<exSpriteFont>().text);
		Assert.NotNull(Game.Find("EndScreen/parent/HintButton").GetComponent<PulseMe>());
		Game.Do("tap EndScreen/parent/HintButton");
		Assert.True(Game.Find("GUI/hintMenu").activeSelf);
		Assert.Equal("end", Refs.GameplayGUI.lastHintScreen);
		Assert.False(Game.Find("EndScreen").activeSelf);
		Game.Do("tap GUI/hintMenu/back");
		Assert.True(Game.Find("EndScreen/parent/failLabel").activeInHierarchy);
		EndScreen(true);
		// A successful run swaps in the second button version and has no PulseMe.
		Assert.False(Game.Find("HintButton/ver1").activeSelf);
		Assert.True(Game.Find("HintButton/ver2").activeSelf);
		Assert.Null(Game.Find("EndScreen/parent/HintButton").GetComponent<PulseMe>());
	}

	[Fact]
	public void UpgradeSlidesTheStoreInAndBuysThere()
	{
		EndScreen(true);
		Vector3 panelAt = Panel.transform.position, storeAt = Game.Find("EndScreen/StoreMenu").transform.position;
		// After 0.6 seconds the store sits where the panel was and the panel has scale zero; back
		// and 0.4 seconds reverse both.
		Game.Do("tap Upgrade", "wait 0.6");
		Assert.Equal(panelAt, Game.Find("EndScreen/StoreMenu").transform.position);
		Assert.Equal(Vector3.zero, Panel.transform.localScale);
		PluginManager.TestOnlyPayPurchases();
		Game.Do("tap EndScreen/StoreMenu/unlockAllLevelsButton", "wait 0.1");
		Assert.True(ProgressController.IsLevelAvailable(24, GameMode.NormalMode));
		Game.Do("tap BackStore", "wait 0.4");
		Assert.Equal(storeAt, Game.Find("EndScreen/StoreMenu").transform.position);
		Assert.Equal(Vector3.one, Panel.transform.localScale);
	}

	[Fact]
	public void RateButtonFollowsTheParametersAndPaysOnce()
	{
		EndScreen(true, "param rateMe_hint_hintAmount 2");
		// The run is restarted after the plugin manager starts, so the label reads the hint amount
		// of 2 from the parameter.
		PluginManager.StartPluginManager();
		Game.Do("wait 0.1", "tap Restart", "tap TestButton", "move VehicleForest(Clone) 420 160", "wait 1.1");
		Assert.Equal("RATE ME - GET 2 FREE HINTS", Game.Find("RateThisApp/ver2/label").GetComponent<exSpriteFont>().text);
		Game.Do("tap RateThisApp", "popup LATER");
		Assert.True(Game.Logged("LogEvent RTAFail"));
		Assert.True(Panel.activeSelf);
		// Two taps on the button give 2 coins and set GameRated to 1, and the button switches to
		// its first version.
		Game.Do("tap RateThisApp", "tap RateThisApp");
		Assert.Equal(2, PlayerPrefsMD5.GetInt("coins"));
		Assert.Equal(1, PlayerPrefsMD5.GetInt("GameRated"));
		Assert.True(Game.Find("RateThisApp/ver1").activeSelf);
		Assert.True(Game.Logged("[PluginManager] DisplayAppInStore"));
		// A later end screen still opens the store page, but GameRated stays at 1.
		EndScreen(true);
		Game.Do("tap RateThisApp");
		Assert.Equal(1, PlayerPrefsMD5.GetInt("GameRated"));
		Assert.True(Game.Logged("[PluginManager] DisplayAppInStore"));
		// With the disable parameter set, the rate button is hidden after the level reloads.
		EndScreen(true, "param RTA_BUTTON_DISABLE TRUE", "load Forest1");
		Assert.False(Game.Find("RateThisApp").activeSelf);
	}

	[Fact]
	public void ShareAddsTheStoreLinkOnlyWithAnAppId()
	{
		EndScreen(true);
		Game.Do("tap Share", "param appId some.app", "tap Share");
		// The same text both times; the store link is added beside it only with an appId.
		List<string> shares = EngineHost.Log.FindAll(l => l.Contains("OpenSharePanel"));
		Assert.Equal(2, shares.Count);
		Assert.DoesNotContain(" | ", shares[0]);
		Assert.StartsWith(shares[0].TrimEnd(']') + " | https://", shares[1]);
	}
}
