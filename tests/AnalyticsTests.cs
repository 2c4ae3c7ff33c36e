/*
 * Checks the analytics events that reach the host log as "[PluginManager] LogEvent ..." lines:
 * launch counts, level completions, test runs, purchases, video ads, ratings and hints. Each test
 * starts a scene with Game.Start and then drives it with Game.Do commands, plugin test switches or
 * direct AnaliticsHelper calls. Some tests seed "[A]" PlayerPrefs counters first to steer which
 * event name and which numbers come out, and then match the logged text.
 */
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
	/// <summary>
	/// Several expected texts are only the start of an event line, such as a completion cut off
	/// before its attempt field, or a bare event name followed by " {".
	/// </summary>
	static bool Event(string text) { return Game.Logged("[PluginManager] LogEvent " + text); }

	[Fact]
	public void LaunchesAndReturnsFromTheBackgroundAreCounted()
	{
		Game.Start("menu", "wait 0.1");
		Assert.True(Event("Install"));
		Assert.True(Event("GameStarted {number of times: 1}"));
		// A return from the background counts as a launch, so the launch counter goes from 1 to 2.
		Game.Do("background");
		Assert.True(Event("GameStarted {number of times: 2}"));
		Game.Start("Forest1");
		// Seeding a launch count of 4 makes the next menu launch report 4 + 1 = 5, and with a
		// count already stored no Install event is sent.
		PlayerPrefs.SetInt("[A]NumberOfLaunches", 4);
		Game.Do("load menu", "wait 0.1");
		Assert.False(Event("Install"));
		Assert.True(Event("GameStarted {number of times: 5}"));
	}

	[Fact]
	public void CompletedLevelsReportFirstTimeOnceAgainAndImprovedScores()
	{
		Game.Start("Forest1");
		AnaliticsHelper.Instance.ReportLevelWasCompleted(1, "normal", 2, 500);
		Assert.True(Event("LevelCompleted_normal_1 {level number: 1, mode: normal, stars: 2, previous best stars: 0, points: 500, first time completed: True, complete attempt: 0}"));
		Assert.True(Event("LevelCompleted_FirstTime_normal_1"));
		// A worse second run (1 star and 400 points after 2 stars and 500) gives OnceAgain but no
		// ImprovedScore, and the stored best score and stars stay at 500 and 2.
		AnaliticsHelper.Instance.ReportLevelWasCompleted(1, "normal", 1, 400);
		Assert.True(Event("LevelCompleted_OnceAgain_normal_1 {level number: 1, mode: normal, stars: 1, previous best stars: 2, points: 400, first time completed: False"));
		Assert.False(Event("LevelCompleted_ImprovedScore"));
		Assert.Equal(500, PlayerPrefs.GetInt("[A]PreviousScoreForLevel_1_normal"));
		Assert.Equal(2, PlayerPrefs.GetInt("[A]StarsForLevel_1_normal"));
		// 3 stars and 600 points beat the stored best, so ImprovedScore is sent and the stored
		// score becomes 600.
		AnaliticsHelper.Instance.ReportLevelWasCompleted(1, "normal", 3, 600);
		Assert.True(Event("LevelCompleted_ImprovedScore_normal_1"));
		Assert.Equal(600, PlayerPrefs.GetInt("[A]PreviousScoreForLevel_1_normal"));
		AnaliticsHelper.Instance.ReportLevelWasCompleted(2, "normal", 0, 0);
		AnaliticsHelper.Instance.ReportLevelWasCompleted(2, "normal", 0, 0);
		// Both level 2 completions with 0 stars and 0 points log the FirstTime event, so a zero
		// result does not make the next completion count as a repeat.
		Assert.Equal(2, EngineHost.Log.FindAll(l => l.StartsWith("[PluginManager] LogEvent LevelCompleted_FirstTime_normal_2")).Count);
	}

	[Fact]
	public void AttemptsAreBucketedWhenReported()
	{
		Game.Start("Forest1");
		// Each seeded attempt count is paired with the value the event must show: 10 stays 10, 11
		// becomes 15, 37 becomes 35, 99 becomes 95, and both 100 and 1500 show 100.
		int[] attempts = { 10, 11, 37, 99, 100, 1500 }, reported = { 10, 15, 35, 95, 100, 100 };
		for (int i = 0; i < attempts.Length; i++)
		{
			PlayerPrefs.SetInt("[A]LevelCompleteAttempt_3_easy", attempts[i]);
			AnaliticsHelper.Instance.ReportLevelWasCompleted(3, "easy", 1, 100 + i);
			// The trailing space after the level number keeps lines for other level numbers, such
			// as 30, out of the FindLast match.
			Assert.EndsWith("complete attempt: " + reported[i] + "}", EngineHost.Log.FindLast(l => l.Contains("LogEvent LevelCompleted_easy_3 ")));
		}
	}

	[Fact]
	public void TestRunsReportWhetherTheLevelWasCompletedBefore()
	{
		Game.Start("Forest1", "tap TestButton", "tap TestButton");
		Assert.True(Event("StartSimulation_NotCompletedBefore_normal_1 {level number: 1, mode: normal, was completed before: False, complete attempt: 1, previous best stars: 0}"));
		// Only the score key is seeded, so the run counts as CompletedBefore while its previous
		// best stars still read 0.
		PlayerPrefs.SetInt("[A]PreviousScoreForLevel_1_normal", 300);
		Game.Do("tap TestButton");
		Assert.True(Event("StartSimulation_CompletedBefore_normal_1 {level number: 1, mode: normal, was completed before: True, complete attempt: 2, previous best stars: 0}"));
	}

	[Fact]
	public void PurchasesVideosAndRatingsAreReported()
	{
		Game.Start("menu", "wait 0.1");
		// With no paid answer switched on the purchase fails; after TestOnlyPayPurchases the same
		// product finishes and also unlocks easy mode, shown by level 9 being playable in it.
		IAPManager.Instance.PurchaseProduct("INAPP_EasyMode", null);
		Game.Do("wait 0.05");
		Assert.True(Event("PurchaseStarted {product: INAPP_EasyMode}"));
		Assert.True(Game.Logged("LogEvent PurchaseStarted_INAPP_EasyMode"));
		Assert.True(Event("PurchaseFailed {product: INAPP_EasyMode}"));
		Assert.True(Game.Logged("LogEvent PurchaseFailed_INAPP_EasyMode"));
		PluginManager.TestOnlyPayPurchases();
		IAPManager.Instance.PurchaseProduct("INAPP_EasyMode", null);
		Game.Do("wait 0.05");
		Assert.True(Event("PurchaseFinished {product: INAPP_EasyMode}"));
		Assert.Equal(1, PlayerPrefsMD5.GetInt("easyModeUnlocked"));
		Assert.True(ProgressController.IsLevelAvailable(9, GameMode.EasyMode));
		// The video answer has to be chosen before ShowVideoAd, and the 1.1 second wait lets that
		// answer come back and be logged.
		PluginManager.TestOnlyVideoAnswer("canceled");
		PluginManagerFacade.Instance.ShowVideoAd("VIDEO");
		Game.Do("wait 1.1");
		Assert.True(Event("VideoAdRequested"));
		Assert.True(Event("VideoCancelled"));
		PluginManager.TestOnlyVideoAnswer("watched");
		PluginManagerFacade.Instance.ShowVideoAd("VIDEO");
		Game.Do("wait 1.1");
		Assert.True(Event("VideoWatched"));
		PluginManagerFacade.Instance.ShowRateThisApp();
		// Choosing the RATE button of the rating popup logs the request and then the success.
		Game.Do("popup RATE");
		Assert.True(Event("RTARequest"));
		Assert.True(Event("RTASuccess"));
	}

	[Fact]
	public void HintsObtainedAreReported()
	{
		Game.Start("Forest1");
		AnaliticsHelper.Instance.ReportHintObtained(4, "hard", "extreme", "coins", "end", 2);
		// Level 4 has never been completed here, so the hint event reports first time completed
		// True and attempt 0.
		Assert.True(Event("HintObtained {level number: 4, mode: hard, hint type: extreme, how: coins, where: end, part: 2, first time completed: True, complete attempt: 0}"));
		Assert.True(Event("HintObtained_extreme {"));
	}
}
