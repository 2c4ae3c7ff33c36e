/*
 * Starts the menu scene and checks that world1 begins below y -200, then sits at (-270, 20, 0)
 * after a 1.5 wait.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void MenuSlidesInOnceThePluginManagerIsReady()
	{
		Game.Start("menu");
		Assert.True(Game.Find("world1").transform.position.y < -200);
		Game.Do("wait 1.5");
		Assert.Equal(new Vector3(-270, 20, 0), Game.Find("world1").transform.position);
		// Assert.Single fails if this log line is missing or appears more than once.
		Assert.Single(EngineHost.Log, l => l == "[PluginManager] StartPluginManager");
		Assert.Empty(EngineHost.Errors);
	}
}
