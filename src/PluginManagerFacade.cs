/*
 * Wraps the static PluginManager SDK for the game, reached through Instance, which builds the
 * single facade on first read. Awake hooks the SDK's events and re-raises them as the facade's own
 * events, reporting some to analytics on the way. Interstitial and banner calls go through
 * CanAdvertise, which needs the SDK ready and the remote IS_IN_REVIEW parameter equal to "TRUE" to
 * be absent. A rating success pays the remote coin amount once per player.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's advert and rating policy over the plugin SDK. Lives on its own object across scenes;
/// nothing is advertised or rated while the build is in store review.
/// </summary>
public class PluginManagerFacade : MonoBehaviour
{
	private static PluginManagerFacade instance = null;

	public static PluginManagerFacade Instance
	{
		get
		{
			if (instance == null)
			{
				// AddComponent runs Awake at once, so the SDK events are hooked before Instance
				// first returns.
				GameObject obj = new GameObject("PluginManagerFacade");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<PluginManagerFacade>();
			}
			return instance;
		}
	}

	public event Action PluginManagerIsReadyEvent;
	public event Action RateThisAppSuccesEvent;
	public event Action VideoAdStartEvent;
	public event Action VideoWatchedWithSuccessEvent;
	public event Action FailWhileWathchingVideoEvent;
	public event Action VideoWatchingCaneceledEvent;

	public bool IsPluginManagerReady
	{
		get { return PluginManager.IsPluginManagerReady; }
	}

	void Awake()
	{
		// Each relay checks for null because a C# event with no subscribers is null.
		PluginManager.PluginManagerReadyEvent += () => {
			if (PluginManagerIsReadyEvent != null)
				PluginManagerIsReadyEvent();
		};
		PluginManager.RateThisAppSuccessEvent += HandleRateThisAppSuccess;
		PluginManager.RateThisAppFailEvent += () => AnaliticsHelper.Instance.ReportRTAFail();
		PluginManager.VideoStartedEvent += () => {
			if (VideoAdStartEvent != null)
				VideoAdStartEvent();
		};
		PluginManager.VideoFinishedEvent += () => {
			AnaliticsHelper.Instance.ReportVideoWatched();
			if (VideoWatchedWithSuccessEvent != null)
				VideoWatchedWithSuccessEvent();
		};
		PluginManager.VideoFailedEvent += () => {
			if (FailWhileWathchingVideoEvent != null)
				FailWhileWathchingVideoEvent();
		};
		PluginManager.VideoCanceledEvent += () => {
			AnaliticsHelper.Instance.ReportVideoCancelled();
			if (VideoWatchingCaneceledEvent != null)
				VideoWatchingCaneceledEvent();
		};
	}

	/// <summary>
	/// Also brings up the analytics helper, whose Start reports the launch.
	/// </summary>
	public void StartPluginManager()
	{
		AnaliticsHelper analitics = AnaliticsHelper.Instance;
		PluginManager.StartPluginManager();
	}

	public bool IsInReview()
	{
		// Only the exact string "TRUE" counts; any other value, such as "true", means not in
		// review.
		return PluginManager.GetRemoteParameter("IS_IN_REVIEW") == "TRUE";
	}

	private bool CanAdvertise()
	{
		// Readiness is checked first, so the review parameter is not read while the SDK is not
		// ready.
		return IsPluginManagerReady && !IsInReview();
	}

	public void ShowBannerFacade()
	{
		if (CanAdvertise())
			PluginManager.ShowBanner();
	}

	public void HideBannerFacade()
	{
		// Hiding is not gated, so a banner is hidden even when adverts are off.
		PluginManager.HideBanner();
	}

	public void PerformAferStartOperations()
	{
		if (CanAdvertise())
			PluginManager.ShowAdIfPossible();
	}

	public void PerformBackToMenuOperations()
	{
		if (CanAdvertise())
			PluginManager.ShowAdIfPossible();
	}

	public void PerformOnShowChooseLevelOperations()
	{
		ShowBannerFacade();
	}

	public void PerformOnSuccessOrFailMenuShowOperations()
	{
		if (CanAdvertise())
			PluginManager.ShowAdIfPossible();
	}

	/// <summary>
	/// Back to the level the banner goes; leaving the level shows an interstitial.
	/// </summary>
	public void PerformOnSuccessOrFailMenuHideOpertaions(bool backToLevel)
	{
		if (backToLevel)
			HideBannerFacade();
		else if (CanAdvertise())
			PluginManager.ShowAdIfPossible();
	}

	public bool CanShowRTA()
	{
		// Readiness is left to the SDK's own CanShowRateThisApp.
		return !IsInReview() && PluginManager.CanShowRateThisApp();
	}

	public void ShowRateThisApp()
	{
		AnaliticsHelper.Instance.ReportRTARequest();
		PluginManager.ShowRateThisApp();
	}

	/// <summary>
	/// The rating reward is paid once: GameRated is set with it.
	/// </summary>
	private void HandleRateThisAppSuccess()
	{
		// Example: the first success with rateMe_hint_hintAmount "50" adds 50 coins and sets
		// GameRated to 1. Later successes pay nothing but still report and raise the event. An
		// amount that does not parse pays nothing but still sets the flag.
		if (PlayerPrefsMD5.GetInt("GameRated") == 0)
		{
			uint amount;
			if (uint.TryParse(PluginManager.GetRemoteParameter("rateMe_hint_hintAmount"), out amount))
				CoinsManager.Instance.IncreaseNumberOfCoins(amount);
			PlayerPrefsMD5.SetInt("GameRated", 1);
		}
		AnaliticsHelper.Instance.ReportRTASuccess();
		if (RateThisAppSuccesEvent != null)
			RateThisAppSuccesEvent();
	}

	public void ShowVideoAd(string zone)
	{
		AnaliticsHelper.Instance.ReportVideoAdRequested();
		// The outcome arrives later through the SDK's video events relayed in Awake.
		PluginManager.ShowVideoForCoin(zone);
	}
}
