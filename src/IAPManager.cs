using System;

/// <summary>
/// Buys through the plugin SDK and grants a paid product before PurchaseSuccessful is raised.
/// </summary>
public class IAPManager
{
	private static IAPManager instance = null;

	public static IAPManager Instance
	{
		get
		{
			if (instance == null)
				instance = new IAPManager();
			return instance;
		}
	}

	/// <summary>
	/// Raised with the product id and the SDK's receipt (empty here).
	/// </summary>
	public event Action<string, string> PurchaseSuccessful;

	private bool initialized = false;

	public void InitializeIAPManger()
	{
		if (initialized)
			return;
		initialized = true;
		PluginManager.PurchaseSucceededEvent += HandlePurchaseSucceeded;
		PluginManager.PurchaseFailedEvent += HandlePurchaseFailed;
	}

	public void PurchaseProduct(string productId, object purchaseData)
	{
		InitializeIAPManger();
		AnaliticsHelper.Instance.ReportPurchaseStarted(productId);
		PluginManager.PurchaseItem(productId);
	}

	private void HandlePurchaseSucceeded(string productId)
	{
		if (productId == "INAPP_UnlockAllLevels" || productId == "INAPP_DeluxePack")
			ProgressController.UnlockAllLevels();
		if (productId == "INAPP_EasyMode" || productId == "INAPP_DeluxePack")
		{
			ProgressController.UnlockEasyModeLevels();
			PlayerPrefsMD5.SetInt("easyModeUnlocked", 1);
		}
		if (productId == "INAPP_HardMode" || productId == "INAPP_DeluxePack")
		{
			ProgressController.UnlockHardModeLevels();
			PlayerPrefsMD5.SetInt("hardModeUnlocked", 1);
		}
		AnaliticsHelper.Instance.ReportPurchaseFinished(productId);
		if (PurchaseSuccessful != null)
			PurchaseSuccessful(productId, string.Empty);
	}

	private void HandlePurchaseFailed(string productId)
	{
		AnaliticsHelper.Instance.ReportPurchaseFailed(productId);
	}
}
