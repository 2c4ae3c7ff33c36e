/*
 * Picks and plays background music for each scene: the menu clip in the menu, and a clip for each
 * stage of the numbered levels. A stage's clip is loaded only when the stage changes. The music
 * restarts on each scene load and whenever a video ad ends, succeeds, fails or is canceled, and it
 * stops when an ad starts. Nothing plays while the "isMusicDisabled" preference is nonzero.
 */
using UnityEngine;

public class Music : MonoBehaviour 
{
    private AudioClip music;
    /// <summary>
    /// Static, so it is shared across instances and kept across scene loads; the menu resets it to
    /// 0, which forces a clip load on the next level.
    /// </summary>
    private static int previousStage = 0;

	// Use this for initialization
	void Start () 
	{
        StartMusic();
        PluginManagerFacade.Instance.VideoWatchedWithSuccessEvent += StartMusic;
        PluginManagerFacade.Instance.FailWhileWathchingVideoEvent += StartMusic;
        PluginManagerFacade.Instance.VideoWatchingCaneceledEvent += StartMusic;
        PluginManagerFacade.Instance.VideoAdStartEvent += StopMusic;
	}

    void OnLevelWasLoaded()
    {
        StartMusic();
    }

    private void StopMusic()
    {
        gameObject.audio.Stop();
    }

    void OnDestroy()
    {
        // Unsubscribes only while the facade instance still exists.
        if (PluginManagerFacade.Instance != null)
        {
            PluginManagerFacade.Instance.VideoWatchedWithSuccessEvent -= StartMusic;
            PluginManagerFacade.Instance.FailWhileWathchingVideoEvent -= StartMusic;
            PluginManagerFacade.Instance.VideoWatchingCaneceledEvent -= StartMusic;
            PluginManagerFacade.Instance.VideoAdStartEvent -= StopMusic;
        }
    }

    private void StartMusic()
    {
        if (Application.loadedLevelName == "menu")
        {
            gameObject.audio.clip = Resources.Load("Music/menu") as AudioClip;

            if (PlayerPrefs.GetInt("isMusicDisabled") == 0)
            {

                gameObject.audio.volume = 0.7f;
                gameObject.audio.Play();
            }
            previousStage = 0;
        }
        else if (Application.loadedLevelName == "Loading")
        { 
            // The Loading scene leaves the current clip and playback untouched.
            return;
        }
        else
        {
            int levelNumber = LevelNameHelper.GetLevelNumber(Application.loadedLevelName);

            // There are six levels per stage: levels 1 to 6 give stage 1 and levels 7 to 12 give
            // stage 2, while level 13 gives 12/6+1 = 3.
            int levelStage = (levelNumber - 1) / 6 + 1;

            if (previousStage != levelStage)
            {
                if (levelStage == 1)
                {
                    gameObject.audio.clip = Resources.Load("Music/forest") as AudioClip;

                }
                else if (levelStage == 2)
                {
                    gameObject.audio.clip = Resources.Load("Music/winter") as AudioClip;
                }
                else if (levelStage == 3)
                {
                    gameObject.audio.clip = Resources.Load("Music/desert") as AudioClip;
                }
                else if (levelStage == 4)
                {
                    gameObject.audio.clip = Resources.Load("Music/volcano") as AudioClip;
                }

                previousStage = levelStage;
            }

            // Play restarts the clip from the beginning even when the stage, and so the clip, did
            // not change.
            if (PlayerPrefs.GetInt("isMusicDisabled") == 0)
            {
                gameObject.audio.volume = 1f;
                gameObject.audio.Play();
            }
        }
        
    }
}
