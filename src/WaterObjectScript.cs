/*
 * Activates the high or low water object depending on the graphics API and lets it be toggled
 * later.
 */
using UnityEngine;

public class WaterObjectScript : MonoBehaviour {
	
	public static bool hd;

	public GameObject waterHd;
	public GameObject waterLow;
	
	public GameObject lightsGL11;
	public GameObject lightsGL20;
	
	// Use this for initialization
	void Awake () {

		// The device is counted as HD only when the graphics version string contains "OpenGL ES
		// 2.0"; the result is stored in the shared static field.
		if (SystemInfo.graphicsDeviceVersion.Contains("OpenGL ES 2.0")) {
			hd = true;
			Debug.Log("W HD");
		} else {
			hd = false;
			Debug.Log("W SD");
		}

		if (hd) {
			waterHd.SetActiveRecursively(true);
			waterLow.SetActiveRecursively(false);
		}
		else
		{
			waterLow.SetActiveRecursively(true);
			waterHd.SetActiveRecursively(false);
		}
			
	}
	
	public void SwitchWater()
	{
		// Toggling goes by the current state of the HD object alone.
		if (waterHd.active) {
			waterHd.SetActiveRecursively(false);
			waterLow.SetActiveRecursively(true);
		}
		else
		{
			waterHd.SetActiveRecursively(true);
			waterLow.SetActiveRecursively(false);
		}
	}
}
