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
		GameHost.Start(scene);
		Do(commands);
	}

	public static void Do(params string[] commands)
	{
		foreach (string c in commands) GameHost.Execute(c);
	}

	public static GameObject Find(string name) { return GameHost.Find(name); }
	public static bool Logged(string text) { return EngineHost.Log.Any(l => l.Contains(text)); }
}
