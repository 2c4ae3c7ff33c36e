// Stand-in for the publisher's plugin SDK (ads, analytics, billing, remote settings, native popups, leaderboards): it logs what it is asked.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PluginManager
{
	static bool started, ready, rateDialogShown;
	static string[] popupButtons;
	static bool popupIsRateDialog;
	static Dictionary<string, string> parameters = new Dictionary<string, string>();
	static bool purchasesPaid;
	static string videoAnswer = "fail";
	static PMDeviceType deviceType = PMDeviceType.Unknown;

	public static event Action PluginManagerReadyEvent;
	public static event Action<string> PopupButtonClickEvent;
	public static event Action RateThisAppSuccessEvent;
	public static event Action RateThisAppFailEvent;
	public static event Action DisableAllTouchesEvent;
	public static event Action EnableAllTouchesEvent;
	public static event Action BackFromBackgroundEvent;
	public static event Action<string> PurchaseSucceededEvent;
	public static event Action<string> PurchaseFailedEvent;
	public static event Action VideoStartedEvent;
	public static event Action VideoFinishedEvent;
	public static event Action VideoCanceledEvent;
	public static event Action VideoFailedEvent;

	static void Say(string line) { Debug.Log("[PluginManager] " + line); }
	static void Later(float delay, Action a) { Runtime.Schedule(delay, a); }

	public static bool IsPluginManagerReady { get { return ready; } }

	/// <summary>Ready one frame after the first call; later calls do nothing.</summary>
	public static void StartPluginManager()
	{
		if (started) return;
		started = true;
		Say("StartPluginManager");
		Later(Time.fixedDeltaTime, () => { ready = true; Say("ready"); if (PluginManagerReadyEvent != null) PluginManagerReadyEvent(); });
	}

	/// <summary>Remote and local parameters both come from the host's settings; a missing key reads as empty.</summary>
	public static string GetRemoteParameter(string key) { string v; return parameters.TryGetValue(key, out v) ? v : string.Empty; }
	public static string GetLocalParameter(string key) { return GetRemoteParameter(key); }

	public static void LogEvent(string name) { Say("LogEvent " + name); }
	public static void LogEvent(string name, Dictionary<string, string> parameters)
	{
		Say("LogEvent " + name + " {" + string.Join(", ", parameters.Select(p => p.Key + ": " + p.Value)) + "}");
	}

	public static void ShowBanner() { Say("ShowBanner"); }
	public static void HideBanner() { Say("HideBanner"); }
	public static void ShowAdIfPossible() { Say("ShowAdIfPossible"); }
	public static void DisplayAppInStore(string appId) { Say("DisplayAppInStore " + appId); }
	public static void ShowMoreGames() { Say("ShowMoreGames"); }
	public static void OpenSharePanel(string[] media, string message) { Say("OpenSharePanel \"" + message + "\" [" + string.Join(" | ", media) + "]"); }
	public static void ReportScore(long score, string leaderboard) { Say("ReportScore " + score + " " + leaderboard); }
	public static PMDeviceType GetDeviceType() { return deviceType; }

	/// <summary>A native popup: it waits until the device presses one of its buttons.</summary>
	public static void ShowPopup(string title, string text, string[] buttons)
	{
		Say("ShowPopup \"" + title + "\" \"" + text + "\" [" + string.Join(", ", buttons) + "]");
		OpenPopup(buttons, false);
	}

	static void OpenPopup(string[] buttons, bool rateDialog)
	{
		popupButtons = buttons;
		popupIsRateDialog = rateDialog;
		if (DisableAllTouchesEvent != null) DisableAllTouchesEvent();
	}

	/// <summary>The SDK shows its rating dialog once; after that it asks the game to do without.</summary>
	public static bool CanShowRateThisApp() { return ready && !rateDialogShown; }
	public static void ShowRateThisApp()
	{
		rateDialogShown = true;
		Say("ShowRateThisApp [RATE, LATER]");
		OpenPopup(new[] { "RATE", "LATER" }, true);
	}

	public static void PurchaseItem(string productId)
	{
		Say("PurchaseItem " + productId);
		bool paid = purchasesPaid;
		Later(0, () =>
		{
			Say(paid ? "purchase paid " + productId : "purchase not paid " + productId);
			if (paid) { if (PurchaseSucceededEvent != null) PurchaseSucceededEvent(productId); }
			else if (PurchaseFailedEvent != null) PurchaseFailedEvent(productId);
		});
	}

	public static void ShowVideoForCoin(string zone)
	{
		Say("ShowVideoForCoin " + zone);
		string answer = videoAnswer;
		Later(0, () =>
		{
			Say("video " + answer);
			if (answer == "fail") { if (VideoFailedEvent != null) VideoFailedEvent(); return; }
			if (VideoStartedEvent != null) VideoStartedEvent();
			Later(1, () =>
			{
				if (answer == "watched") { if (VideoFinishedEvent != null) VideoFinishedEvent(); }
				else if (VideoCanceledEvent != null) VideoCanceledEvent();
			});
		});
	}

	// The device's side, driven by the host.

	public static void SetParameter(string key, string value) { parameters[key] = value; }
	public static void SetDeviceType(PMDeviceType type) { deviceType = type; }

	/// <summary>The device presses a popup button; false when no popup is open or it has no such button.</summary>
	public static bool PressPopupButton(string button)
	{
		if (popupButtons == null || !popupButtons.Contains(button)) return false;
		bool rate = popupIsRateDialog;
		popupButtons = null;
		Say("popup answered " + button);
		if (EnableAllTouchesEvent != null) EnableAllTouchesEvent();
		if (!rate) { if (PopupButtonClickEvent != null) PopupButtonClickEvent(button); }
		else if (button == "RATE") { if (RateThisAppSuccessEvent != null) RateThisAppSuccessEvent(); }
		else if (RateThisAppFailEvent != null) RateThisAppFailEvent();
		return true;
	}

	public static void SendToBackgroundAndBack()
	{
		Say("back from background");
		if (BackFromBackgroundEvent != null) BackFromBackgroundEvent();
	}

	/// <summary>For a test's own call only: no run of the game pays or watches.</summary>
	public static void TestOnlyPayPurchases() { purchasesPaid = true; }
	/// <summary>For a test's own call only: "watched" or "canceled"; any other answer fails.</summary>
	public static void TestOnlyVideoAnswer(string answer) { videoAnswer = answer; }
}
