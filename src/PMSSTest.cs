/*
 * Starts the plugin manager and shows one centred button, half the screen in each dimension, that
 * requests a coin video for the "VIDEO" key.
 */
using UnityEngine;

public class PMSSTest : MonoBehaviour {
    Texture2D tex;
    string tag = string.Empty;

    void Start()
    {
        PluginManager.StartPluginManager();
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f), "Show AdColony"))
        {
            PluginManager.ShowVideoForCoin("VIDEO");
        }
    }
}
