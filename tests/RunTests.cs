/*
 * Plays levels end to end: each test starts a scene, adds beams to its Bridge MapObject, starts
 * the run with TestButton, moves or waits on the vehicle, then reads the end screen, stored values
 * and log. FinishWithCost puts the vehicle at (420, 160), which in these tests finishes the level,
 * so score and stars follow the cost of the single added beam. Remote settings such as
 * successCounter and failCounter are set with the host's 'param' command before the end screen is
 * read.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RunTests
{
	/// <summary>
	/// Each property looks its object up again on every use, so it follows whichever scene
	/// Game.Start loaded last.
	/// </summary>
	static MapObject Bridge { get { return Game.Find("Bridge").GetComponent<MapObject>(); } }
	static EndGameGUI End { get { return Game.Find("EndScreen").GetComponent<EndGameGUI>(); } }
	static ProgressController Finish { get { return Game.Find("Finish").GetComponent<ProgressController>(); } }

	/// <summary>A beam between the lower anchors that costs exactly the given amount.</summary>
	static void BridgeCosting(int cost)
	{
		// The beam joins points 1 and 3 at a per-unit price of cost / 256, for example 0.5 for a
		// cost of 128.
		Bridge.AddConstraint(Bridge.particlePoints[1], Bridge.particlePoints[3], new MaterialConfiguration { costPerUnit = cost / 256f, maxStretch = 1 }, false);
	}

	static void FinishWithCost(string level, int cost, params string[] after)
	{
		Game.Start(level);
		BridgeCosting(cost);
		Game.Do("tap TestButton");
		// The vehicle is the first child of vehicleParent and its name differs by world, so its
		// path is built at run time.
		Game.Do("move vehicleParent/" + Game.Find("vehicleParent").transform.GetChild(0).gameObject.name + " 420 160");
		Game.Do(after);
	}

	[Fact]
	public void TestRunDrivesTheWorldsVehicleAndStepsTheBridge()
	{
		Game.Start("Snow1");
		GameModeHelper.currentMode = GameMode.HardMode;
		EngineUserInteraction user = Game.Find("Main Camera").GetComponent<EngineUserInteraction>();
		List<string> events = new List<string>();
		user.SimulationStarted += () => events.Add("started");
		user.SimulationEnded += () => events.Add("ended");
		MapObject bridge = Bridge;
		// The new point becomes index 4, after the scene's points 0 to 3, which the check after
		// the run relies on.
		ParticlePoint free = bridge.AddParticlePoint(new Vector2(192, 128));
		bridge.AddConstraint(bridge.particlePoints[0], free, Refs.MaterialsConfiguration.wood, true);
		// A stretch limit of 0.000001 makes this beam break once the run starts.
		Constraint weak = bridge.AddConstraint(bridge.particlePoints[1], free, new MaterialConfiguration { maxStretch = 0.000001f }, false);
		// The bridge is saved before the run so that the state after stopping can be compared with
		// this text.
		Refs.History.SaveBridge();
		string built = bridge.Save();
		Game.Do("tap TestButton", "wait 0.5");
		Assert.Equal("VehicleSnowWithTrailer(Clone)", Game.Find("vehicleParent").transform.GetChild(0).gameObject.name);
		// The event name carries the mode and the level number.
		Assert.True(Game.Logged("LogEvent StartSimulation_hard_7"));
		// The free point sags below 128, and its GameObject follows the simulated position.
		Assert.True(free.vCurrPos.y < 128);
		Assert.Equal(free.vCurrPos.y, free.go.transform.localPosition.y, 3);
		Assert.True(weak.broken);
		Assert.False(weak.go.activeSelf);
		// The beam's stress child shows a material taken from the shared Globals table.
		Assert.Contains(ChildrenUtil.GetChild(bridge.constraints[0].go, "stress").renderer.material, Globals.constraintMaterials);
		// A second tap ends the run: the vehicle is removed, the bridge matches its saved text
		// with the free point back at its start, and the two events fired once each, in order.
		Game.Do("tap TestButton");
		Assert.Equal(0, Game.Find("vehicleParent").transform.childCount);
		Assert.Equal(built, bridge.Save());
		Assert.Equal(new Vector2(192, 128), bridge.particlePoints[4].vCurrPos);
		Assert.Equal(new[] { "started", "ended" }, events);
	}

	[Fact]
	public void StarsFollowTheCostAtTheirBoundaries()
	{
		// Pairs each cost with its star count: 300, 400 and 500 are the last costs of 3, 2 and 1
		// stars, and one more unit drops a star.
		int[] costs = { 300, 301, 400, 401, 500, 501 }, stars = { 3, 2, 2, 1, 1, 0 };
		for (int i = 0; i < costs.Length; i++)
		{
			FinishWithCost("Forest1", costs[i]);
			Assert.Equal(stars[i], Finish.starNumber);
		}
		// A worse report does not lower the stored stars.
		ProgressController.ReportStarsNumberForLevel(1, GameMode.NormalMode, 3);
		ProgressController.ReportStarsNumberForLevel(1, GameMode.NormalMode, 1);
		Assert.Equal(3, ProgressController.GetStarsNumberForLevel(1, GameMode.NormalMode));
		// The score falls as the cost rises and is 0 at a cost of 5000.
		Assert.True(LevelNameHelper.GetScore("Forest1", 100) > LevelNameHelper.GetScore("Forest1", 200));
		Assert.Equal(0, LevelNameHelper.GetScore("Forest1", 5000));
	}

	[Fact]
	public void FinishingShowsTheSuccessScreenAndSavesTheBetterScore()
	{
		FinishWithCost("Forest1", 128);
		int finished = 0;
		Finish.LevelFinished += () => finished++;
		// Level 2 opens and the test button hides at the moment of finishing, before the end
		// screen appears after 1.1 s.
		Assert.True(ProgressController.IsLevelAvailable(2, GameMode.NormalMode));
		Assert.False(Game.Find("GUI/TestButton").activeSelf);
		Game.Do("wait 1.1");
		Assert.True(Game.Find("EndScreen/parent/succesLabel").activeSelf);
		// A cost of 128 scores 8720, which is saved as the NormalMode total and reported to the
		// Normal leaderboard.
		Assert.Equal("8720", Game.Find("EndScreen/parent/score").GetComponent<exSpriteFont>().text);
		Assert.False(Game.Find("EndScreen/parent/sstar1").activeSelf);
		// Stars appear one after another; the first shows after a further 0.5 s.
		Game.Do("wait 0.5");
		Assert.True(Game.Find("EndScreen/parent/sstar1").activeSelf);
		Assert.False(Game.Find("EndScreen/parent/sstar2").activeSelf);
		Assert.Equal(8720, PlayerPrefsMD5.GetInt("totalScore_NormalMode"));
		Assert.True(Game.Logged("[PluginManager] ReportScore 8720 leaderboard_Normal"));
		Assert.True(Game.Logged("LogEvent LevelCompleted_normal_1"));
		Assert.True(Game.Find("EndScreen/parent/NextLevel").activeSelf);
		// Moving the vehicle away and back to the finish after the level is done does not fire
		// LevelFinished again.
		Game.Do("move VehicleForest(Clone) 0 150", "move VehicleForest(Clone) 420 160");
		Assert.Equal(0, finished);
	}

	[Fact]
	public void LastLevelTutorialAndLevelThreeChangeTheFinish()
	{
		// As the last level, Volcano6 leaves the NextLevel button out of its end screen.
		FinishWithCost("Volcano6", 128, "wait 1.1");
		Assert.False(Game.Find("EndScreen/parent/NextLevel").activeSelf);
		Game.Start("Forest1");
		// With a Tutorial object in the scene, finishing fires LevelFinished but neither opens
		// level 2 nor shows the end screen.
		new GameObject("Tutorial").AddComponent<Tutorial>();
		int finished = 0;
		Finish.LevelFinished += () => finished++;
		Game.Do("tap TestButton", "move VehicleForest(Clone) 420 160", "wait 1.1");
		Assert.Equal(1, finished);
		Assert.False(ProgressController.IsLevelAvailable(2, GameMode.NormalMode));
		Assert.False(Game.Find("EndScreen/parent").activeSelf);
		// Forest3 at a cost of 400 first shows the hint menu and makes the extreme-solution hint
		// available; its back button then leads to the usual success screen.
		FinishWithCost("Forest3", 400, "wait 1.1");
		Assert.True(Game.Find("GUI/hintMenu").activeSelf);
		Assert.False(Game.Find("EndScreen/parent").activeSelf);
		Assert.Equal(1, HintHelper.IsHintAvailable(3, HintHelper.EXTREME_SOLUTION_SUFIX, GameMode.NormalMode));
		Game.Do("tap GUI/hintMenu/back", "wait 0.6");
		Assert.True(Game.Find("EndScreen/parent/succesLabel").activeInHierarchy);
		Assert.True(Game.Find("EndScreen/parent/sstar1").activeSelf);
	}

	[Fact]
	public void HardModeOfferFollowsTheSuccessCounterAndBuysTheMode()
	{
		// With successCounter at 0 the hard-mode offer replaces the end screen; buying without
		// paid purchases fails and is logged, and cancelling shows the success screen.
		FinishWithCost("Forest1", 128, "param successCounter 0", "wait 1.1");
		Assert.True(Game.Find("EndScreen/hardModePopup").activeInHierarchy);
		Assert.False(Game.Find("EndScreen/parent").activeSelf);
		Game.Do("tap hardModeBuy", "wait 0.1");
		Assert.True(Game.Logged("LogEvent PurchaseFailed_INAPP_HardMode"));
		Game.Do("tap hardModeCancel", "wait 0.1");
		Assert.True(Game.Find("succesLabel").activeInHierarchy);
		PluginManager.TestOnlyPayPurchases();
		// With purchases paid, the same offer on a replay unlocks hard mode and opens HardMode
		// level 10.
		Game.Do("tap Restart", "tap TestButton", "move VehicleForest(Clone) 420 160", "wait 1.1", "tap hardModeBuy", "wait 0.1");
		Assert.Equal(1, PlayerPrefsMD5.GetInt("hardModeUnlocked"));
		Assert.True(ProgressController.IsLevelAvailable(10, GameMode.HardMode));
		// A successCounter of 2 skips the offer and leaves 1 stored; a value that is not a number
		// skips it as well.
		FinishWithCost("Forest1", 128, "param successCounter 2", "wait 1.1");
		Assert.True(Game.Find("EndScreen/parent/succesLabel").activeInHierarchy);
		Assert.Equal(1, PlayerPrefsMD5.GetInt("successCounter"));
		FinishWithCost("Forest1", 128, "param successCounter many", "wait 1.1");
		Assert.True(Game.Find("EndScreen/parent/succesLabel").activeInHierarchy);
	}

	[Fact]
	public void WaterShowsTheFailScreenAndOffersEasyModeWhenDue()
	{
		// Restarts after a first finish and sets failCounter to 1 before the runs that drop the
		// vehicle into the water at (192, -50).
		FinishWithCost("Forest1", 128, "wait 1.1", "tap Restart", "param failCounter 1");
		PluginManager.StartPluginManager();
		float starY = Game.Find("EndScreen/parent/bstar1").transform.position.y;
		Game.Do("tap TestButton", "move VehicleForest(Clone) 192 -50");
		Assert.True(Game.Find("EndScreen/parent/failLabel").activeInHierarchy);
		// A fail hides the small stars and the score and lowers the big star by 20.
		Assert.False(Game.Find("EndScreen/parent/sstar1").activeSelf);
		Assert.False(Game.Find("EndScreen/parent/score").activeSelf);
		Assert.Equal(starY - 20, Game.Find("EndScreen/parent/bstar1").transform.position.y);
		// With failCounter at 1, the first fail stores a count of 1; the second shows the
		// easy-mode offer, hides the test button and resets the count to 0, and cancelling falls
		// back to the fail screen.
		Assert.Equal(1, PlayerPrefsMD5.GetInt("failCounter"));
		Game.Do("wait 1.1");
		Assert.True(Game.Logged("[PluginManager] ShowAdIfPossible"));
		Game.Do("tap Restart", "tap TestButton", "move VehicleForest(Clone) 192 -50");
		Assert.True(Game.Find("EndScreen/easyModePopup").activeInHierarchy);
		Assert.False(Game.Find("GUI/TestButton").activeSelf);
		Assert.Equal(0, PlayerPrefsMD5.GetInt("failCounter"));
		Game.Do("tap easyModeCancel");
		Assert.True(Game.Find("failLabel").activeInHierarchy);
		// When failCounter is not a number, the first drop goes straight to the fail screen.
		FinishWithCost("Forest1", 128, "param failCounter none", "tap Restart");
		Game.Do("tap TestButton", "move VehicleForest(Clone) 192 -50");
		Assert.True(Game.Find("EndScreen/parent/failLabel").activeInHierarchy);
	}

	[Fact]
	public void VehicleIsCarriedOnlyByTheBanksAndUnbrokenBeams()
	{
		Game.Start("Forest1");
		ParticlePoint middle = Bridge.AddParticlePoint(new Vector2(192, 128));
		Bridge.AddConstraint(Bridge.particlePoints[0], middle, Refs.MaterialsConfiguration.wood, true);
		Bridge.AddConstraint(middle, Bridge.particlePoints[2], Refs.MaterialsConfiguration.wood, true);
		Bridge.AddConstraint(Bridge.particlePoints[0], Bridge.AddParticlePoint(new Vector2(160, 192)), Refs.MaterialsConfiguration.wood, false);
		Game.Do("tap TestButton", "wait 1.5");
		Transform vehicle = Game.Find("VehicleForest(Clone)").transform;
		Assert.True(middle.vCurrPos.y < 128);
		// The vehicle rides the straight line from (64, 128) to the sunken middle point: if the
		// middle sank to y = 120 and the vehicle stood at x = 128, it would sit at 128 +
		// (-8)(64)/(128) = 124.
		Assert.Equal(128 + (middle.vCurrPos.y - 128) * (vehicle.position.x - 64) / (middle.vCurrPos.x - 64), vehicle.position.y, 1);
		Game.Do("wait 3");
		Assert.True(Game.Find("EndScreen/parent/succesLabel").activeInHierarchy);
		Game.Start("Forest1");
		// Two stubs leave a gap between x = 160 and 224, so the vehicle falls and the run fails;
		// with no beams at all it fails too.
		Bridge.AddConstraint(Bridge.particlePoints[0], Bridge.AddParticlePoint(new Vector2(160, 128)), Refs.MaterialsConfiguration.wood, true);
		Bridge.AddConstraint(Bridge.AddParticlePoint(new Vector2(224, 128)), Bridge.particlePoints[2], Refs.MaterialsConfiguration.wood, true);
		Game.Do("tap TestButton", "wait 2.5");
		Assert.True(Game.Find("EndScreen/parent/failLabel").activeInHierarchy);
		Game.Start("Forest1", "tap TestButton", "wait 2");
		Assert.True(Game.Find("EndScreen/parent/failLabel").activeInHierarchy);
	}

	[Fact]
	public void AchievementReportedForTheFirstCompletedLevelOfASignedInUser()
	{
		// A finish while signed out reports no achievement progress; after SignIn the first
		// completed level reports 100 for its achievement.
		FinishWithCost("Forest1", 128);
		Assert.False(Game.Logged("[Social] ReportProgress"));
		Game.Start("Forest1");
		EngineHost.SignIn();
		Game.Do("tap TestButton", "move VehicleForest(Clone) 420 160");
		Assert.True(Game.Logged("[Social] ReportProgress BridgeEngineerLevelAccomplished1 100"));
	}
}
