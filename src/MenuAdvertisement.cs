/*
 * Starts the plugin manager on Start unless it already reports ready. showBanner forwards to
 * PluginManager.ShowBanner.
 */
using UnityEngine;

public class MenuAdvertisement : MonoBehaviour {

	// Use this for initialization
	void Start () {

        if ( PluginManager.IsPluginManagerReady ) {            

        } else {

            PluginManager.StartPluginManager();

        }
        

	}

    void showBanner() {
        PluginManager.ShowBanner();
    }
	
	
}
