/// <summary>
/// The balance of coins (hints), kept in PlayerPrefsMD5.
/// </summary>
public class CoinsManager
{
	const string COINS_KEY = "coins";

	private static CoinsManager instance = null;

	public static CoinsManager Instance
	{
		get
		{
			if (instance == null)
				instance = new CoinsManager();
			return instance;
		}
	}

	public uint numberOfCoins;

	public void Initialise()
	{
		numberOfCoins = (uint)PlayerPrefsMD5.GetInt(COINS_KEY);
	}

	public void IncreaseNumberOfCoins(uint amount)
	{
		numberOfCoins = (uint)PlayerPrefsMD5.GetInt(COINS_KEY) + amount;
		PlayerPrefsMD5.SetInt(COINS_KEY, (int)numberOfCoins);
	}
}
