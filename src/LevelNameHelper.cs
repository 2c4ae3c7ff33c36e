using System.Collections.Generic;

/// <summary>
/// The level scenes in play order and each level's bridge-cost ceilings for 3, 2 and 1 stars.
/// </summary>
public static class LevelNameHelper
{
	public class LevelInfo
	{
		public int gold;
		public int silver;
		public int bronze;

		public LevelInfo(int gold, int silver, int bronze)
		{
			this.gold = gold;
			this.silver = silver;
			this.bronze = bronze;
		}
	}

	/// <summary>
	/// Level n is levelBinding[n - 1]; four worlds of six levels.
	/// </summary>
	public static string[] levelBinding = new string[] {
		"Forest1", "Forest2", "Forest3", "Forest4", "Forest5", "Forest6",
		"Snow1", "Snow2", "Snow3", "Snow4", "Snow5", "Snow6",
		"Desert1", "Desert2", "Desert3", "Desert4", "Desert5", "Desert6",
		"Volcano1", "Volcano2", "Volcano3", "Volcano4", "Volcano5", "Volcano6"
	};

	public static Dictionary<string, LevelInfo> levels = new Dictionary<string, LevelInfo> {
		{ "Forest1", new LevelInfo(300, 400, 500) },
		{ "Forest2", new LevelInfo(320, 420, 520) },
		{ "Forest3", new LevelInfo(340, 440, 540) },
		{ "Forest4", new LevelInfo(360, 460, 560) },
		{ "Forest5", new LevelInfo(380, 480, 580) },
		{ "Forest6", new LevelInfo(400, 500, 600) },
		{ "Snow1", new LevelInfo(420, 520, 620) },
		{ "Snow2", new LevelInfo(440, 540, 640) },
		{ "Snow3", new LevelInfo(460, 560, 660) },
		{ "Snow4", new LevelInfo(480, 580, 680) },
		{ "Snow5", new LevelInfo(500, 600, 700) },
		{ "Snow6", new LevelInfo(520, 620, 720) },
		{ "Desert1", new LevelInfo(540, 640, 740) },
		{ "Desert2", new LevelInfo(560, 660, 760) },
		{ "Desert3", new LevelInfo(580, 680, 780) },
		{ "Desert4", new LevelInfo(600, 700, 800) },
		{ "Desert5", new LevelInfo(620, 720, 820) },
		{ "Desert6", new LevelInfo(640, 740, 840) },
		{ "Volcano1", new LevelInfo(660, 760, 860) },
		{ "Volcano2", new LevelInfo(680, 780, 880) },
		{ "Volcano3", new LevelInfo(700, 800, 900) },
		{ "Volcano4", new LevelInfo(720, 820, 920) },
		{ "Volcano5", new LevelInfo(740, 840, 940) },
		{ "Volcano6", new LevelInfo(760, 860, 960) }
	};

	/// <summary>
	/// n for the scene of level n, 0 for a scene that is no level.
	/// </summary>
	public static int GetLevelNumber(string sceneName)
	{
		return System.Array.IndexOf(levelBinding, sceneName) + 1;
	}

	/// <summary>
	/// 10 points for every unit the bridge stays under twice the bronze ceiling, so a cheaper
	/// bridge never scores less and no bridge scores below 0.
	/// </summary>
	public static int GetScore(string sceneName, int cost)
	{
		if (!levels.ContainsKey(sceneName))
			return 0;
		int points = (levels[sceneName].bronze * 2 - cost) * 10;
		return points > 0 ? points : 0;
	}
}
