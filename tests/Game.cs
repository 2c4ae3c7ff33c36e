using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game afresh on a scene of the example host and drives it with the host's commands.</summary>
static class Game
{
	public static void Start(string scene, params string[] commands)
	{
		EngineHost.Output = TextWriter.Null;
		int level = LevelNameHelper.GetLevelNumber(scene);
		GameHost.Start(level > 1 ? "Forest1" : scene);
		if (level > 1)
		{
			// Opened as a finish of the level before it opens it.
			ProgressController.MarkLevelAsAvailable(level, GameMode.NormalMode);
			Do("load " + scene);
		}
		Do(commands);
	}

	public static void Do(params string[] commands)
	{
		foreach (string c in commands) GameHost.Execute(c);
	}

	public static GameObject Find(string name) { return GameHost.Find(name); }
	public static bool Logged(string text) { return EngineHost.Log.Any(l => l.Contains(text)); }
}
