using UnityEngine;

public delegate void TouchEventHandler(GameObject go);

/// <summary>
/// A tappable button: ButtonObserver calls the touch methods and TouchUpInside is raised on a
/// release over the pressed button.
/// </summary>
public class ButtonScript : MonoBehaviour
{
	/// <summary>
	/// True from a press on any button until its release, so a press on a button starts no drag.
	/// </summary>
	public static bool buttonTouched = false;

	public event TouchEventHandler TouchUpInside;

	public void OnTouchDown()
	{
		buttonTouched = true;
	}

	public void OnTouchUpInside()
	{
		buttonTouched = false;
		if (TouchUpInside != null)
			TouchUpInside(gameObject);
	}

	public void OnTouchUpOutside()
	{
		buttonTouched = false;
	}
}
