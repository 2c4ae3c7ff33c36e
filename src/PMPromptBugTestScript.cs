/*
 * A manual test harness that drives PMNewResourceManager through on-screen IMGUI buttons, each
 * acting on the resource named by the tag typed into the text field. Start starts the plugin
 * manager and subscribes to the manager's events. A resource that finishes loading is cast to a
 * texture and stored in tex, and OnGUI draws it below the controls. The buttons add a resource
 * from a Unity resource path or a URL, delete, load, query, fetch, release, or drop the preview,
 * so any sequence of these calls can be tried by hand.
 */
using UnityEngine;

public class PMPromptBugTestScript : MonoBehaviour 
{	
	/// <summary>
	/// Edited through the text field; every button reads this value, including those drawn before
	/// the field in the same pass.
	/// </summary>
	string tag = string.Empty;

	public string unityResource;
	public string netResource;

	void Start()
	{
		PluginManager.StartPluginManager();

		// Each return from the background asks the plugin manager to show an ad if it can.
		PluginManager.BackFromBackgroundEvent += ()=>{
			PluginManager.ShowAdIfPossible ();
		};

		PMNewResourceManager.ResourceLoadedEvent += (obj, tag) =>{
			Debug.Log ("OBJ " + tag + " LOADED");
			// The cast yields null for anything that is not a Texture2D, which hides the preview.
			tex = obj as Texture2D;
		};

		PMNewResourceManager.FailToLoadResourceEvent += (tag) =>{
			Debug.Log ("FAIL WHILE OBJ " + tag + " LOADING");
		};
	}

	void OnGUI()
	{
		// Buttons form a three-by-three grid of cells 30% of the screen wide and 15% high, with
		// rows at 0%, 15% and 30% of the height.
		if (GUI.Button (new Rect (Screen.width * 0f, Screen.height * 0f, Screen.width * 0.3f, Screen.height * 0.15f), "ADD UNITY RES"))
		{
			PMNewResourceManager.AddResourceFromUnity(PMNResourceType.Texture, tag, unityResource);
		}

		if (GUI.Button (new Rect (Screen.width * 0.3f, Screen.height * 0f, Screen.width * 0.3f, Screen.height * 0.15f), "ADD NET RES"))
		{	
			// Texture resources are registered under the current tag, one from the unityResource
			// path and one from the netResource URL.
			PMNewResourceManager.AddResourceFromInternet(PMNResourceType.Texture, tag, netResource, false);
		}

		if (GUI.Button (new Rect (Screen.width * 0.6f, Screen.height * 0f, Screen.width * 0.3f, Screen.height * 0.15f), "DELETE RES"))
		{
			PMNewResourceManager.DeleteResource (tag);
		}

		if (GUI.Button (new Rect (Screen.width * 0f, Screen.height * 0.15f, Screen.width * 0.3f, Screen.height * 0.15f), "LOAD RES"))
		{
			PMNewResourceManager.LoadResource (tag);
		}

		if (GUI.Button (new Rect (Screen.width * 0.3f, Screen.height * 0.15f, Screen.width * 0.3f, Screen.height * 0.15f), "IS RES LOADED"))
		{
			Debug.Log ("RES LOADED? " + PMNewResourceManager.IsResourceLoaded (tag));
		}

		if (GUI.Button (new Rect (Screen.width * 0.6f, Screen.height * 0.15f, Screen.width * 0.3f, Screen.height * 0.15f), "IS RES EXIST"))
		{
			Debug.Log ("RES LOADED? " + PMNewResourceManager.IsReourceExist (tag));
		}

		if (GUI.Button (new Rect (Screen.width * 0f, Screen.height * 0.3f, Screen.width * 0.3f, Screen.height * 0.15f), "GET LOADED RES"))
		{
			Object obj = null;
			// The lookup reports success through its return value and hands the object back
			// through obj.
			if (PMNewResourceManager.TryGetLoadedResource (tag, ref obj))
			{
				tex = obj as Texture2D;
			}
			else
			{
				Debug.Log ("FAIL WHILE OBJ " + tag + " LOADING");
			}
		}

		if (GUI.Button (new Rect (Screen.width * 0.3f, Screen.height * 0.3f, Screen.width * 0.3f, Screen.height * 0.15f), "RELEASE TEX"))
		{
			PMNewResourceManager.ReleaseResource (tag);
		}

		if (GUI.Button (new Rect (Screen.width * 0.6f, Screen.height * 0.3f, Screen.width * 0.3f, Screen.height * 0.15f), "Clear TEX"))
		{
			// Only drops this script's reference; the manager's copy is untouched.
			tex = null;
		}

		GUI.Label (new Rect (Screen.width * 0f, Screen.height * 0.45f, Screen.width * 0.3f, Screen.height * 0.15f), "TAG:");
		tag = GUI.TextField (new Rect (Screen.width * 0.3f, Screen.height * 0.45f, Screen.width * 0.7f, Screen.height * 0.15f), tag);
		if (tex != null)
		{
			// Drawn as a square whose side is 40% of the screen height, below the tag row.
			GUI.DrawTexture (new Rect (Screen.width * 0f, Screen.height * 0.6f, Screen.height * 0.4f, Screen.height * 0.4f), tex);
		}
		if (GUI.Button (new Rect (Screen.width * 0.8f, Screen.height * 0.6f, Screen.width * 0.2f, Screen.height * 0.4f), "CACHE FOR DEMAND"))
		{
			// Nothing in this script sets the flag back to false.
			PMNewResourceManager.ChacheOnlyOnDemand = true;
		}
	}

	Texture2D tex;
	static PMAction ga;
	static PMNAction<string> gb;
}
