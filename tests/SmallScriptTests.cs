/*
 * Exercises the game's smaller scripts one by one inside real scenes: button touches, stacked
 * message boxes, the music player, screen-size scaling, the water switch, effect and decoration
 * motion, the FPS counter and colour tables, and the plugin test screens. Touches go through the
 * host's down, up and tap commands at screen points, and At turns an object's screen point into
 * the 'x y' text those commands take. Some checks read state directly through public statics,
 * object activity or a private field read by reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SmallScriptTests
{
	static string At(GameObject go) { Vector2 p = GameHost.ScreenPoint(go); return p.x + " " + p.y; }

	[Fact]
	public void ButtonsGetTouchesOnTheirLayerOnly()
	{
		Game.Start("menu", "wait 1.5");
		GameObject store = Game.Find("storeButton");
		int inside = 0;
		store.GetComponent<ButtonScript>().TouchUpInside += go => inside++;
		Game.Do("down " + At(store));
		// A press on the button sets the shared buttonTouched flag, and a release at (400, 300),
		// off the button, clears it without a tap.
		Assert.True(ButtonScript.buttonTouched);
		Game.Do("up 400 300");
		Assert.False(ButtonScript.buttonTouched);
		Assert.Equal(0, inside);
		// While the extra touch begun by 'touch' is held until 'touchend', a press and release on
		// the button does not count as a tap.
		Game.Do("touch 10 10 20 20", "down " + At(store), "up " + At(store), "touchend");
		Assert.Equal(0, inside);
		// A release on another layer ends the press: a later release on the button is no tap.
		Game.Find("world1").layer = 0;
		Game.Do("down " + At(store), "up " + At(Game.Find("world1")), "down " + At(Game.Find("world1")), "up " + At(store));
		Assert.Equal(0, inside);
		// On layer 0 the button ignores taps; back on layer 8 one tap counts once.
		store.layer = 0;
		Game.Do("tap storeButton");
		Assert.Equal(0, inside);
		store.layer = 8;
		Game.Do("tap storeButton");
		Assert.Equal(1, inside);
	}

	[Fact]
	public void MessageBoxesStackAndCloseThroughTheirOptions()
	{
		Game.Start("menu", "wait 1.5");
		List<string> chosen = new List<string>();
		// Options are laid out top down, the second button 56 below the first, and a box shown on
		// a camera sits at z = -50.
		MsgBox box = MsgBox.DisplayMsgBox("Hello", new List<string> { "A", "B" }, new List<TouchEventHandler> { go => chosen.Add("A"), go => chosen.Add("B") }, Camera.main);
		Assert.Equal("Hello", box.msgLabelGO.GetComponent<TextMesh>().text);
		Assert.Equal(new Vector3(0, -56, 0), box.buttons[1].transform.localPosition);
		Assert.Equal(new Vector3(0, 0, -50), box.transform.position);
		// A box given a star count instead of a camera shows that many stars, here sstar2 but not
		// sstar3, and opens at z = 950 while the first box is up.
		MsgBox stars = MsgBox.DisplayMsgBox("Stars", new List<string> { "OK" }, new List<TouchEventHandler> { go => chosen.Add("OK") }, 2);
		Assert.Equal(950, stars.transform.position.z);
		Assert.True(stars.transform.FindChild("stars/sstar2").gameObject.renderer.enabled);
		Assert.False(stars.transform.FindChild("stars/sstar3").gameObject.renderer.enabled);
		// The press at (400, 184) hits option B: its handler runs, the box is destroyed, and the
		// star box moves forward to z = -50.
		Game.Do("down 400 184", "up 400 184");
		Assert.Equal(new[] { "B" }, chosen);
		Assert.True(box == null);
		Assert.Equal(-50, stars.transform.position.z);
		// Showing and hiding another box leaves the star box where it is.
		MsgBox.DisplayMsgBox("Over", new List<string>(), new List<TouchEventHandler>(), 1).Hide();
		Assert.Equal(-50, stars.transform.position.z);
		// On a 2048x1536 screen at 264 dpi a new box is scaled to 0.7.
		Game.Do("screen 2048 1536 264");
		Assert.Equal(new Vector3(0.7f, 0.7f, 0.7f), MsgBox.DisplayMsgBox("Big", new List<string>(), new List<TouchEventHandler>(), null).transform.localScale);
		Game.Start("Forest1");
		// Inside a level a box turns off building and destroying until one of its buttons is
		// tapped.
		box = MsgBox.DisplayMsgBox("Level", new List<string> { "OK" }, new List<TouchEventHandler> { go => chosen.Add("OK") }, Game.Find("GUICamera").GetComponent<Camera>());
		Assert.False(EngineUserInteraction.isBuildingAndDestroyingAllowed);
		Game.Do("down " + At(box.buttons[0].gameObject), "up " + At(box.buttons[0].gameObject));
		Assert.True(EngineUserInteraction.isBuildingAndDestroyingAllowed);
	}

	[Fact]
	public void MusicFollowsTheSceneStopsForVideosAndSwitchesOffInOptions()
	{
		// The music object plays the menu clip at 0.7 volume; a level sets its own clip and
		// volume, such as winter at 1 for Snow2.
		Game.Start("menu");
		AudioSource music = Game.Find("AtlassManager").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal("menu", music.clip.name);
		Assert.Equal(0.7f, music.volume);
		// The scenes loaded below are opened first, as Game.Start does before its own load.
		foreach (int level in new[] { 8, 9, 13 })
			ProgressController.MarkLevelAsAvailable(level, GameMode.NormalMode);
		Game.Do("load Snow2");
		Assert.Equal("winter", music.clip.name);
		Assert.Equal(1f, music.volume);
		// With the clip cleared, Snow3 sets no new one, while Desert1 does.
		music.clip = null;
		Game.Do("load Snow3");
		Assert.Null(music.clip);
		Game.Do("load Desert1");
		Assert.Equal("desert", music.clip.name);
		// A watched video ad stops the music, and it plays again a second later.
		PluginManager.TestOnlyVideoAnswer("watched");
		PluginManagerFacade.Instance.ShowVideoAd("VIDEO");
		Game.Do("wait 0.1");
		Assert.False(music.isPlaying);
		Game.Do("wait 1");
		Assert.True(music.isPlaying);
		Game.Do("load menu");
		// Reloading the menu keeps a single Music object and switches back to the menu clip.
		Assert.Single(EngineHost.Objects(), g => g.GetComponent<Music>() != null);
		Assert.Equal("menu", music.clip.name);
		// The options music button turns the music off; it stays off across scene loads until the
		// same button is tapped again.
		Game.Do("wait 1.2", "tap optionsButton", "wait 0.6", "tap musicButton");
		Assert.False(music.isPlaying);
		Game.Do("load Forest1");
		Assert.False(music.isPlaying);
		Game.Do("load menu", "wait 1.2");
		Assert.False(music.isPlaying);
		Game.Do("tap optionsButton", "wait 0.6", "tap musicButton");
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void ObjectsTakeTheScaleOfTheirScreenSize()
	{
		Game.Start("menu");
		// The default screen uses the small-screen scales; after a switch to 2048x1536 at 264 dpi
		// and a menu reload, the same objects take their big-screen scales.
		Assert.Equal(new Vector3(0.8f, 0.8f, 1), Game.Find("otherGames").transform.localScale);
		Assert.Equal(Vector3.one, Game.Find("coinMenu").transform.localScale);
		Assert.Equal(new Vector3(0.9f, 0.9f, 1), Game.Find("StoreMenu").transform.localScale);
		Game.Do("screen 2048 1536 264", "load menu", "wait 0.05");
		Assert.True(ScreenSizeHelper.isBigScreen());
		Assert.Equal(new Vector3(1.2f, 1.2f, 1), Game.Find("otherGames").transform.localScale);
		Assert.Equal(new Vector3(1.5f, 1.5f, 1), Game.Find("coinMenu").transform.localScale);
		Assert.Equal(Vector3.one, Game.Find("StoreMenu").transform.localScale);
	}

	[Fact]
	public void WaterFollowsTheGraphicsDeviceAndScrolls()
	{
		// HD water is the default; under an 'OpenGL ES 3.0' device the reloaded level uses the low
		// version, and a SwitchWater message brings HD back.
		Game.Start("Forest1");
		Assert.True(Game.Find("WaterHD").activeSelf);
		Assert.False(Game.Find("WaterLow").activeSelf);
		Material water = Game.Find("WaterHD").renderer.material;
		Vector2 before = water.mainTextureOffset;
		Game.Do("wait 1");
		// Over one second the offset grows by 60 times its per-step amounts, 0.0396 in x and
		// 0.0198 in y.
		Assert.Equal(before.x + 60 * 0.00066f, water.mainTextureOffset.x, 4);
		Assert.Equal(before.y + 60 * 0.00033f, water.mainTextureOffset.y, 4);
		Game.Do("device OpenGL ES 3.0", "load Forest1");
		Assert.False(Game.Find("WaterHD").activeSelf);
		Assert.True(Game.Find("WaterLow").activeSelf);
		Game.Do("send Water SwitchWater");
		Assert.True(Game.Find("WaterHD").activeSelf);
		Assert.False(Game.Find("WaterLow").activeSelf);
	}

	[Fact]
	public void EffectsAndDecorationsMoveAsTheirScriptsSay()
	{
		Game.Start("Forest1");
		GameObject fire = Game.Find("Fire"), sparks = Game.Find("Sparks"), orbit = Game.Find("Orbit"), balloon = Game.Find("Balloon");
		Vector3 fireAngles = fire.transform.eulerAngles, sparksAt = sparks.transform.position, orbitAt = orbit.transform.position, balloonAt = balloon.transform.position;
		// Sparks start with a y angle between 90 and 180 and drift toward higher z.
		Assert.InRange(sparks.transform.eulerAngles.y, 90, 180);
		Game.Do("wait 1");
		// In one second Fire turns 40 degrees about y and 30 about z, Orbit circles 40 units from
		// Effects, and Balloon moves 12 to the left.
		Assert.Equal(fireAngles + new Vector3(0, 40, 30), fire.transform.eulerAngles);
		Assert.True(sparks.transform.position.z > sparksAt.z);
		Assert.Equal(40, Vector3.Distance(orbit.transform.position, Game.Find("Effects").transform.position), 2);
		Assert.NotEqual(orbitAt, orbit.transform.position);
		Assert.Equal(balloonAt.x - 12, balloon.transform.position.x, 2);
		// Clearing the static rotating flag stops the orbit.
		CFX_Demo_RotateCamera.rotating = false;
		orbitAt = orbit.transform.position;
		Game.Do("wait 0.1");
		Assert.Equal(orbitAt, orbit.transform.position);
		// The grid's shared material is tiled 10 by 10 and offset by (0.5, 0.25).
		Assert.Equal(new Vector2(10, 10), Game.Find("myGrid").renderer.sharedMaterial.mainTextureScale);
		Assert.Equal(new Vector2(0.5f, 0.25f), Game.Find("myGrid").renderer.sharedMaterial.mainTextureOffset);

		// Reactivating Fire turns emission off, and it comes back on within 0.05 s.
		fire.SetActive(false);
		fire.SetActive(true);
		Assert.False(fire.particleSystem.enableEmission);
		Game.Do("wait 0.05");
		Assert.True(fire.particleSystem.enableEmission);
		// Once its particles are no longer alive, Fire deactivates itself within 0.55 s.
		fire.particleSystem.alive = false;
		Game.Do("wait 0.55");
		Assert.False(fire.activeSelf);
		GameObject group = Game.Find("EmberGroup");
		// Destroying Ember leads to EmberGroup being destroyed within 0.05 s.
		Object.Destroy(Game.Find("Ember"));
		Game.Do("wait 0.05");
		Assert.True(group == null);
	}

	[Fact]
	public void CountersLabelsAndColoursAreSetUp()
	{
		Game.Start("Forest1", "wait 0.6");
		// At 60 frames per second the counter shows '60.00 FPS' in green.
		Assert.Equal("60.00 FPS", Game.Find("HUDFPS").GetComponent<GUIText>().text);
		Assert.Equal(Color.green, Game.Find("HUDFPS").GetComponent<GUIText>().material.color);
		// Added to an object with no GUIText, HUDFPS disables itself.
		HUDFPS bare = new GameObject("bare").AddComponent<HUDFPS>();
		Game.Do("wait 0.05");
		Assert.False(bare.enabled);
		// Both colour tables hold 129 entries; the checks sample entries 0, 64 and 128, and the
		// rope table's last entry is empty.
		Assert.Equal(129, Globals.constraintMaterials.Length);
		Assert.Equal(new Color(0, 2, 0, 1).ToString(), Globals.constraintMaterials[0].color.ToString());
		Assert.Equal(new Color(1, 1, 0, 1).ToString(), Globals.ropeConstraintMaterials[64].color.ToString());
		Assert.Equal(new Color(0.403f, 0.176f, 0).ToString(), Globals.constraintMaterials[128].color.ToString());
		Assert.Null(Globals.ropeConstraintMaterials[128]);

		// The kept object checked the device once, at start; a copy started on a low-end phone.
		PluginManager.SetDeviceType(PMDeviceType.LowEndPhone);
		// The copy is made after SetDeviceType, so it reads the low-end setting when it starts;
		// the private flag is read by reflection.
		AtlassManager atlass = ((GameObject)Object.Instantiate(Game.Find("AtlassManager"))).GetComponent<AtlassManager>();
		Game.Do("wait 0.05");
		Assert.True((bool)typeof(AtlassManager).GetField("isLowPerformanceDevice", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(atlass));
	}

	[Fact]
	public void PluginTestScreensDriveTheResourceManagerAndVideos()
	{
		// On the PMPromptBugTest screen the clicks load the typed resource 't', which logs its
		// load and shows the texture sample.
		Game.Start("PMPromptBugTest", "type t", "gui 10 10", "gui 10 80", "wait 0.1", "gui 300 80", "gui 500 80");
		Assert.True(Game.Logged("OBJ t LOADED"));
		Assert.Contains("texture sample", EngineHost.GuiShown);
		Assert.Equal(2, EngineHost.Log.FindAll(l => l == "RES LOADED? True").Count);
		// Later clicks make the load fail, logged as 'FAIL WHILE OBJ t LOADING', and the sample is
		// hidden.
		Game.Do("gui 300 150", "gui 10 150", "gui 500 150");
		Assert.True(Game.Logged("FAIL WHILE OBJ t LOADING"));
		Assert.DoesNotContain("texture sample", EngineHost.GuiShown);
		Game.Do("gui 500 10", "gui 300 10", "gui 10 80", "wait 0.1");
		Assert.Equal(2, EngineHost.Log.FindAll(l => l == "FAIL WHILE OBJ t LOADING").Count);
		// Typing the path of this test assembly, a file that exists, leads to a load logged as
		// LOADED, and by the end an advert has been requested.
		Game.Do("type " + typeof(SmallScriptTests).Assembly.Location, "gui 300 10", "gui 10 80", "wait 0.1", "type ", "gui 10 10", "gui 500 80", "background");
		Assert.True(Game.Logged("LOADED"));
		Assert.Equal(3, EngineHost.Log.FindAll(l => l == "RES LOADED? True").Count);
		Assert.True(Game.Logged("[PluginManager] ShowAdIfPossible"));
		// On the PMSSTest screen a click asks for a video for coins.
		Game.Start("PMSSTest", "gui 400 240", "wait 0.1");
		Assert.True(Game.Logged("[PluginManager] ShowVideoForCoin VIDEO"));
		Game.Start("Forest1");
		// Two MenuAdvertisement objects start the plugin manager only once between them.
		new GameObject("ads").AddComponent<MenuAdvertisement>();
		Game.Do("wait 0.05");
		new GameObject("ads").AddComponent<MenuAdvertisement>();
		Game.Do("wait 0.05");
		Assert.Single(EngineHost.Log, l => l == "[PluginManager] StartPluginManager");
	}
}
