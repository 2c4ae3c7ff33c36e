using System.Linq;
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
		Assert.Single(EngineHost.Log, l => l == "[PluginManager] StartPluginManager");
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TestButtonStartsAndEndsATestRunWithItsVehicle()
	{
		Game.Start("Forest1", "tap TestButton", "wait 0.5");
		Transform vehicles = Game.Find("vehicleParent").transform;
		Assert.Equal("VehicleForest(Clone)", vehicles.GetChild(0).gameObject.name);
		Assert.True(vehicles.GetChild(0).localPosition.x > 30);
		Game.Do("tap TestButton");
		Assert.Equal(0, vehicles.childCount);
		Assert.False(Game.Find("EndScreen/parent").activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PluginTestScreensAnswerGuiClicks()
	{
		Game.Start("PMPromptBugTest", "type sample", "gui 10 10", "gui 10 80", "wait 0.1");
		Assert.Contains("texture sample", EngineHost.GuiShown);
		Game.Start("PMSSTest", "gui 400 240", "wait 0.1");
		Assert.True(Game.Logged("[PluginManager] ShowVideoForCoin VIDEO"));
		Assert.Empty(EngineHost.Errors);
	}
}
