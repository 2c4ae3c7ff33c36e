using UnityEngine;

/// <summary>
/// Slides to the scene's "OnScreenPosition" on Show and back to where it started on Hide. Its music
/// button switches the music off and on.
/// </summary>
public class OptionsMenu : MonoBehaviour
{
	public ButtonScript backButton;
	public ButtonScript musicButton;

	private Vector3 offScreenPos;

	void Start()
	{
		offScreenPos = transform.position;
		musicButton.TouchUpInside += (GameObject go) => {
			// Music reads the saved value as later scenes load; the playing track follows at once.
			PlayerPrefs.SetInt("isMusicDisabled", PlayerPrefs.GetInt("isMusicDisabled") == 0 ? 1 : 0);
			AudioSource track = (FindObjectOfType(typeof(Music)) as Music).audio;
			if (PlayerPrefs.GetInt("isMusicDisabled") == 0)
				track.Play();
			else
				track.Stop();
		};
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
