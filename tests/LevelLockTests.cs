/*
 * Checks how ProgressController keeps levels open per mode and how PlayerPrefsMD5 treats values
 * written around it, each test first restarting the menu scene through Game.Start.
 */
using UnityEngine;
using Xunit;

public class LevelLockTests
{
	[Fact]
	public void LevelOpenedForAModeIsOpenInThatModeOnly()
	{
		Game.Start("menu");
		ProgressController.MarkLevelAsAvailable(5, GameMode.EasyMode);
		Assert.True(ProgressController.IsLevelAvailable(5, GameMode.EasyMode));
		Assert.False(ProgressController.IsLevelAvailable(5, GameMode.NormalMode));
		Assert.False(ProgressController.IsLevelAvailable(5, GameMode.HardMode));
		// Opening level 5 in EasyMode opens it in no other mode and leaves level 6 closed.
		Assert.False(ProgressController.IsLevelAvailable(6, GameMode.EasyMode));
	}

	[Fact]
	public void LevelOneIsAlwaysOpen()
	{
		Game.Start("menu");
		Assert.True(ProgressController.IsLevelAvailable(1, GameMode.HardMode));
		ProgressController.LockAllLevels();
		Assert.True(ProgressController.IsLevelAvailable(1, GameMode.NormalMode));
		Assert.False(ProgressController.IsLevelAvailable(2, GameMode.NormalMode));
	}

	[Fact]
	public void ValueChangedBehindPlayerPrefsMD5ReadsAsUnset()
	{
		Game.Start("menu");
		PlayerPrefsMD5.SetInt("coins", 5);
		Assert.Equal(5, PlayerPrefsMD5.GetInt("coins"));
		PlayerPrefs.SetInt("coins", 500);
		Assert.Equal(0, PlayerPrefsMD5.GetInt("coins"));

		ProgressController.MarkLevelAsAvailable(3, GameMode.NormalMode);
		// The raw value under '3mode0' is bumped through PlayerPrefs alone, and level 3 must then
		// read as closed, just as the tampered 'coins' read 0 above.
		PlayerPrefs.SetInt("3mode0", PlayerPrefs.GetInt("3mode0") + 1);
		Assert.False(ProgressController.IsLevelAvailable(3, GameMode.NormalMode));
	}
}
