using System;
using UnityEngine;

/// <summary>
/// The mode buttons; Show slides the menu to the scene's "OnScreenPosition", Hide back to where it
/// started.
/// </summary>
public class ChooseModeMenu : MonoBehaviour
{
	public ButtonScript easyButton;
	public ButtonScript normalButton;
	public ButtonScript hardButton;
	public ButtonScript backButton;

	public event Action<GameMode> modeChoosen;

	private Vector3 offScreenPos;

	void Start()
	{
		offScreenPos = transform.position;
		easyButton.TouchUpInside += (GameObject go) => Choose(GameMode.EasyMode);
		normalButton.TouchUpInside += (GameObject go) => Choose(GameMode.NormalMode);
		hardButton.TouchUpInside += (GameObject go) => Choose(GameMode.HardMode);
	}

	void Choose(GameMode mode)
	{
		if (modeChoosen != null)
			modeChoosen(mode);
	}

	public void Show()
	{
		iTween.MoveTo(gameObject, GameObject.Find("OnScreenPosition").transform.position, 0.5f);
	}

	public void Hide()
	{
		iTween.MoveTo(gameObject, offScreenPos, 0.5f);
	}
}
