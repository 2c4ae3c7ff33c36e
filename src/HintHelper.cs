/// <summary>
/// Hints unlocked per level, kind and mode, kept in PlayerPrefsMD5.
/// </summary>
public static class HintHelper
{
	/// <summary>
	/// Names a level's three-star solution hint.
	/// </summary>
	public const string EXTREME_SOLUTION_SUFIX = "_extremeSolution";

	static string Key(int level, string suffix, GameMode mode)
	{
		return "hint" + level + suffix + "WithMode" + (int)mode;
	}

	/// <summary>
	/// 1 when the hint is unlocked for that level and mode, else 0.
	/// </summary>
	public static int IsHintAvailable(int level, string suffix, GameMode mode)
	{
		return PlayerPrefsMD5.GetInt(Key(level, suffix, mode)) == 1 ? 1 : 0;
	}

	public static void MarkHintAsAvailable(int level, string suffix, GameMode mode)
	{
		PlayerPrefsMD5.SetInt(Key(level, suffix, mode), 1);
	}
}
