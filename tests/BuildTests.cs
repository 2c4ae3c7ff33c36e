/*
 * Drives the bridge editor of Forest1 with the host's pointer, touch and tap commands. The tests
 * check beam placement and previews, grid snapping, budget, joint reach, removal by double tap,
 * camera pan and zoom, undo and clear, the level buttons, and saving per level and mode. The
 * results are read back from MapObject on "Bridge", the under-construction preview and the events
 * of EngineUserInteraction. The helpers turn world points into screen command strings. Beam builds
 * a beam and waits, while Drag leaves the finger down so the preview can be inspected before a
 * test sends its own "up".
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BuildTests
{
	// Level layout: the camera shows world (x, y) at screen (x + 208, y + 80); a release is read 85
	// pixels above the finger (0.9 cm at 240 dpi).
	internal static string[] Beam(float x1, float y1, float x2, float y2)
	{
		// The press lands on the joint at screen (x1 + 208, y1 + 80), but the drag and release use
		// y2 - 5 because the release is read 85 pixels higher, so y2 - 5 + 85 = y2 + 80. For
		// example, Beam(64, 128, 192, 128) gives "down 272 208", "drag 400 123", "up 400 123",
		// "wait 0.3".
		return new[] { "down " + (x1 + 208) + " " + (y1 + 80), "drag " + (x2 + 208) + " " + (y2 - 5), "up " + (x2 + 208) + " " + (y2 - 5), "wait 0.3" };
	}
	static string[] Drag(float x1, float y1, float x2, float y2)
	{
		// Same press and drag as Beam, with no release, so the preview stays up until the test
		// sends "up" at the same point.
		return new[] { "down " + (x1 + 208) + " " + (y1 + 80), "drag " + (x2 + 208) + " " + (y2 - 5) };
	}
	static string[] DoubleTap(float x, float y)
	{
		// Two press and release pairs at one screen point with no wait between them, which is read
		// as a double tap.
		string p = (x + 208) + " " + (y + 80);
		return new[] { "down " + p, "up " + p, "down " + p, "up " + p };
	}

	static MapObject Bridge { get { return Game.Find("Bridge").GetComponent<MapObject>(); } }
	static EngineUserInteraction User { get { return Game.Find("Main Camera").GetComponent<EngineUserInteraction>(); } }
	static UnderConstructionSpritesManager Preview { get { return Refs.UnderConstructionSpritesManager; } }
	/// <summary>
	/// The preview's colour is read from the material of its "stress" child.
	/// </summary>
	static Color PreviewColour { get { return ChildrenUtil.GetChild(Preview.Constraint, "stress").renderer.material.color; } }

	[Fact]
	public void DraggingFromAJointBuildsABeamWithItsPreview()
	{
		Game.Start("Forest1");
		List<string> events = new List<string>();
		User.ElementPlaced += (a, b) => events.Add("placed " + a + " " + b);
		User.WrongPlace += (x, y) => events.Add("wrong");
		Game.Do(Drag(64, 128, 192, 128));
		Assert.Equal("Road(Clone)", Preview.Constraint.name);
		// The first 128-long wood road from (64, 128) to (192, 128) previews yellow and costs 128.
		Assert.Equal(Color.yellow, PreviewColour);
		Assert.Equal(128, Preview.Cost);
		// Screen (400, 123) is world (192, 128) after the 208 and -5 shifts.
		Game.Do("up 400 123", "wait 0.3");
		Assert.Equal(128, Bridge.cost);
		Assert.Equal(new[] { "placed (64.0, 128.0) (192.0, 128.0)" }, events);
		Game.Do(Drag(192, 128, 320, 128));
		Assert.Equal(Color.green, PreviewColour);
		Game.Do("up 528 123", "wait 0.3");
		Game.Do(Beam(192, 128, 288, 160));
		// The two roads cost 256, and the beam from (192, 128) to (288, 160) is about 101.2 long
		// (sqrt(96² + 32²)), so it is charged 101.
		Assert.Equal(256 + 101, Bridge.cost);
		Assert.Equal("TwoGriders(Clone)", Bridge.constraints[2].go.name);
		Game.Do(Drag(64, 64, 0, 64));
		Assert.Equal(Color.red, PreviewColour);
		// The release at world (0, 64) after a red preview and a lone tap on the joint at world
		// (64, 64) both raise WrongPlace, so nothing is added.
		Game.Do("up 208 59", "wait 0.3", "down 272 144", "up 272 144", "wait 0.3");
		Assert.Equal(3, Bridge.constraints.Count);
		Assert.Equal(new[] { "wrong", "wrong" }, events.GetRange(3, 2));
		// The material choice changes the preview prefab: steel shows EggTimerShapeIron and steel
		// cable shows Rope.
		Refs.GameplayGUI.activeConstrainType = ConstraintType.Steel;
		Game.Do(Drag(320, 64, 320, 128));
		Assert.Equal("EggTimerShapeIron(Clone)", Preview.Constraint.name);
		Refs.GameplayGUI.activeConstrainType = ConstraintType.SteelCable;
		Game.Do(Drag(320, 64, 320, 128));
		Assert.Equal("Rope(Clone)", Preview.Constraint.name);
	}

	[Fact]
	public void GridRoundingHalvesAwayFromZeroAndPullsBackToMaxLength()
	{
		Game.Start("Forest1");
		// Ends snap to a 32-unit grid, rounding halves away from zero: 111 / 32 ≈ 3.47 gives 96,
		// and 112 / 32 = 3.5 gives 128.
		Game.Do(Drag(64, 64, 111, 64));
		Assert.Equal(96, Preview.ParticlePoint.transform.localPosition.x);
		Game.Do("up 319 59", "wait 0.3");
		Game.Do(Drag(64, 64, 112, 64));
		Assert.Equal(128, Preview.ParticlePoint.transform.localPosition.x);
		Game.Do("up 320 59", "wait 0.3");
		// -16 / 32 = -0.5 rounds away from zero to -32, while -15 / 32 ≈ -0.47 rounds to 0.
		Game.Do(Drag(64, 64, -16, 64));
		Assert.Equal(-32, Preview.ParticlePoint.transform.localPosition.x);
		Game.Do("up 192 59", "wait 0.3");
		Game.Do(Drag(64, 64, -15, 64));
		Assert.Equal(0, Preview.ParticlePoint.transform.localPosition.x);
		Game.Do("up 193 59", "wait 0.3");
		// A drag to x 264 is too long, so the end is pulled back to x 192, 128 units from the
		// joint.
		Game.Do(Drag(64, 128, 264, 128));
		Assert.Equal(new Vector3(192, 128, -1), Preview.ParticlePoint.transform.localPosition);
	}

	[Fact]
	public void BudgetJointReachAndCostTruncationHold()
	{
		Game.Start("Forest1", "set Bridge MapObject maxTotalCost 100");
		Game.Do(Beam(64, 128, 192, 128));
		// With a budget of 100 the 128-cost road is refused.
		Assert.Empty(Bridge.constraints);
		Game.Do("set Bridge MapObject maxTotalCost 1000");
		// A press 49 units right of the joint at (64, 128) still picks that joint, while the press
		// 51 units away below does not, so the reach lies between 49 and 51.
		Game.Do(Beam(64 + 49, 128, 192, 160));
		Assert.Single(Bridge.constraints);
		Refs.GameplayGUI.activeConstrainType = ConstraintType.Steel;
		Game.Do(Beam(320, 64, 224, 96));
		// The wood beam from (64, 128) to (192, 160) is about 131.9 long and costs 131; the steel
		// beam from (320, 64) to (224, 96) is about 101.2 long and is charged 151.
		Assert.Equal(131 + 151, Bridge.cost);
		Game.Do(Beam(64 + 51, 128, 192, 96));
		Assert.Equal(2, Bridge.constraints.Count);
	}

	[Fact]
	public void DoubleTapRemovesBeamsNearTheTap()
	{
		Game.Start("Forest1");
		Game.Do(Beam(64, 128, 192, 128));
		Game.Do(Beam(320, 64, 224, 64));
		// (250, 128) is not near either beam, so both stay; the wait afterwards keeps the next
		// taps from joining this double tap.
		Game.Do(DoubleTap(250, 128));
		Assert.Equal(2, Bridge.constraints.Count);
		Game.Do("wait 0.3");
		// This tap is near the road at y 128, so the road is removed, leaving the 96-long beam
		// from (320, 64) to (224, 64) and a cost of 96.
		Game.Do(DoubleTap(128, 130));
		Assert.Single(Bridge.constraints);
		Assert.Equal(96, Bridge.cost);
		Assert.Equal(5, Bridge.particlePoints.Count);
		// A double tap while a box holds the input is forgotten when the box closes.
		MsgBox box = MsgBox.DisplayMsgBox("Stars", new List<string>(), new List<TouchEventHandler>(), 3);
		Game.Do("wait 0.3");
		Game.Do(DoubleTap(272, 64));
		box.Hide();
		Game.Do("wait 0.1");
		Assert.Single(Bridge.constraints);
	}

	[Fact]
	public void TutorialRemovesOnlyItsOneBeam()
	{
		Game.Start("Forest1");
		// A beam is added straight through MapObject, away from the user's beam; its midpoint is
		// (160, 256).
		Bridge.AddConstraint(Bridge.AddParticlePoint(new Vector2(192, 224)), Bridge.AddParticlePoint(new Vector2(128, 288)), Refs.MaterialsConfiguration.wood, false);
		Game.Do(Beam(64, 128, 160, 160));
		int removed = 0;
		User.tutorialRemoving = true;
		User.ElementRemoved += () => removed++;
		// In tutorial removing mode a double tap at the midpoint of the user's beam, (112, 144),
		// removes nothing, while one at the added beam's midpoint removes it and fires
		// ElementRemoved once.
		Game.Do(DoubleTap(112, 144));
		Assert.Equal(2, Bridge.constraints.Count);
		Game.Do("wait 0.3");
		Game.Do(DoubleTap(160, 256));
		Assert.Single(Bridge.constraints);
		Assert.Equal(1, removed);
	}

	[Fact]
	public void DragsAwayFromJointsPanTheCameraAndTwoFingersZoom()
	{
		Game.Start("Forest1");
		Game.Do(Drag(64, 128, 192, 128));
		// A second finger hides the pending preview; spreading the fingers from 100 to 200 pixels
		// apart leaves the camera at z -400, and the preview is never built.
		Game.Do("touch 100 100 200 100");
		Assert.False(Preview.Constraint.activeSelf);
		Game.Do("touch 50 100 250 100", "touchend", "up 400 123", "wait 0.3", "down 272 208", "up 272 208", "wait 0.3");
		Assert.Equal(-400, Camera.main.transform.position.z);
		Assert.Empty(Bridge.constraints);
		// A 3-pixel drag leaves the camera at (192, 160); dragging to (450, 350), 50 pixels left
		// and down of the press, moves it by +50 on both axes to (242, 210).
		Game.Do("down 500 400", "drag 503 400");
		Assert.Equal(new Vector3(192, 160, -400), Camera.main.transform.position);
		Game.Do("drag 450 350", "up 450 350");
		Assert.Equal(new Vector3(242, 210, -400), Camera.main.transform.position);
		// With the camera blocked the same kind of drag leaves it where it was.
		User.blockCamera(true);
		Game.Do("wait 0.3", "down 500 400", "drag 400 300", "up 400 300");
		Assert.Equal(new Vector3(242, 210, -400), Camera.main.transform.position);
	}

	[Fact]
	public void UndoButtonStepsBackAndClearAllKeepsTheAnchors()
	{
		Game.Start("Forest1");
		Game.Do(Beam(64, 128, 192, 128));
		Game.Do(Beam(192, 128, 320, 128));
		Game.Do("tap UndoButton");
		Assert.Single(Bridge.constraints);
		string built = Bridge.Save();
		// Starting and stopping a test run leaves the bridge as it was saved before the run.
		Game.Do("tap TestButton", "wait 0.5", "tap TestButton");
		Assert.Equal(built, Bridge.Save());
		Game.Do("tap ClearAllButton");
		Assert.Empty(Bridge.constraints);
		// Clear all removes every beam but keeps the 4 points the level starts with, and undo
		// brings the cleared beams back.
		Assert.Equal(4, Bridge.particlePoints.Count);
		Game.Do("tap UndoButton");
		Assert.Equal(built, Bridge.Save());
	}

	[Fact]
	public void LevelButtonsPickTheMaterialAndShowGridHelpHintAndMenu()
	{
		Game.Start("Forest1", "tap MaterialButton");
		Assert.Equal(ConstraintType.Steel, Refs.GameplayGUI.activeConstrainType);
		Assert.Equal("STEEL", Game.Find("MaterialButton/label").GetComponent<TextMesh>().text);
		// Material taps cycle Wood, Steel and one more type back to Wood, and the button label
		// shows the chosen type.
		Game.Do("tap MaterialButton", "tap MaterialButton");
		Assert.Equal(ConstraintType.Wood, Refs.GameplayGUI.activeConstrainType);
		Assert.False(Game.Find("myGrid").activeSelf);
		// The grid turned on survives a reload of the level, and turning it off again stores
		// gridState 0.
		Game.Do("tap GridButton", "load Forest1");
		Assert.True(Game.Find("myGrid").activeSelf);
		Game.Do("tap GridButton");
		Assert.Equal(0, PlayerPrefsMD5.GetInt("gridState"));
		Assert.False(Game.Find("HelpTexts").activeSelf);
		Game.Do("tap HelpButton");
		Assert.Equal(new Vector3(-460, 240, 0), Game.Find("helpTexts/clearAll").transform.localPosition);
		Assert.Equal(new Vector3(-280, 86, 0), Game.Find("helpTexts/help").transform.localPosition);
		Game.Do("tap HelpButton", "tap HintButton");
		Assert.False(Game.Find("HelpTexts").activeSelf);
		Assert.True(Game.Find("GUI/hintMenu").activeSelf);
		Game.Do("tap GUI/hintMenu/back");
		Assert.False(Game.Find("GUI/hintMenu").activeSelf);
		Assert.True(Game.Find("GUI/TestButton").activeSelf);
		Assert.False(Game.Find("EndScreen/parent").activeInHierarchy);
		Game.Do("tap ModeButton", "tap MainMenuButton");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void BridgeIsSavedPerLevelAndMode()
	{
		// The waits let each menu screen finish its transition before the next tap.
		Game.Start("menu", "wait 1.5", "tap world1", "wait 0.8", "tap normalButton", "wait 0.5", "tap level1");
		Game.Do(Beam(64, 128, 192, 128));
		Game.Do("tap TestButton", "wait 5", "tap EndScreen/parent/MainMenu", "wait 1.5", "tap world1", "wait 0.8", "tap normalButton", "wait 0.5", "tap level1");
		Assert.Equal(128, Bridge.cost);
		// The same level in easy mode starts empty, so the bridge saved from normal mode is kept
		// apart.
		Game.Do("load menu", "wait 1.5", "tap world1", "wait 0.8", "tap easyButton", "wait 0.5", "tap level1");
		Assert.Equal(0, Bridge.cost);
	}
}
