using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Snapshots of the bridge as built. Start saves, each change saves, Undo restores; a test run
/// saves at its start and restores at its stop, so it leaves the bridge as it was.
/// </summary>
public class History : MonoBehaviour
{
	private List<string> snapshots = new List<string>();

	public void SaveBridge()
	{
		snapshots.Add(Globals.engine.bridge.Save());
	}

	/// <summary>
	/// Drops the newest snapshot and rebuilds the bridge from the one below it; the first one always
	/// stays.
	/// </summary>
	public void RestoreBridge()
	{
		if (snapshots.Count > 1)
			snapshots.RemoveAt(snapshots.Count - 1);
		if (snapshots.Count > 0)
			Globals.engine.bridge.Load(snapshots[snapshots.Count - 1]);
	}
}
