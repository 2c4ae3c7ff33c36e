using UnityEngine;

public static class ScreenSizeHelper
{
	/// <summary>
	/// Wider than 10 cm: pixels / dpi gives inches, times 2.54 centimetres.
	/// </summary>
	public static bool isBigScreen()
	{
		return Screen.width / Screen.dpi * 2.54f > 10;
	}
}
