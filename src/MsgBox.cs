/*
 * Shows modal message boxes built from prefabs in Resources: a text label plus one touchable
 * option per entry, each option calling the caller's handler and then closing the box. All open
 * boxes are kept in a static stack, and a box opened while others are open is pushed 1000 units
 * back in z. Hide removes a box, brings the new top box forward when needed, destroys the box and
 * turns the engine's interaction flags back on. The two DisplayMsgBox overloads differ in prefab,
 * star display and which flags they clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class MsgBox : MonoBehaviour {
	/// <summary>
	/// Label whose TextMesh receives the message text.
	/// </summary>
	public GameObject msgLabelGO; 
	/// <summary>
	/// Template option inside the prefab; it is cloned once per option and then destroyed, so it is
	/// gone after DisplayMsgBox returns.
	/// </summary>
	public GameObject optionGO;

	/// <summary>
	/// Filled only by the first DisplayMsgBox overload; RecalculateOptionsColliders resizes the
	/// colliders of these buttons.
	/// </summary>
	public List<ButtonScript> buttons;

	/// <summary>
	/// Static, so it is shared by every box and survives scene loads; its last entry is the top
	/// box.
	/// </summary>
	public static List<MsgBox> msgBoxesStack = new List<MsgBox>();
	
	/// <summary>
	/// touchDownEventHandlers is indexed by option position, so it needs at least options.Count
	/// entries or the loop throws. Building and destroying are blocked only when an engine with
	/// user interactions exists.
	/// </summary>
	public static MsgBox DisplayMsgBox(string msg, List<string> options, List<TouchEventHandler> touchDownEventHandlers, Camera msgBoxCamera, float yDiff = 0)
    {
        if (Globals.engine != null && Globals.engine.engineUserInteractions != null)
        {
            EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
        }

		GameObject msgBoxGO = (GameObject)GameObject.Instantiate(Resources.Load("MsgBox"));
		MsgBox msgBox = msgBoxGO.GetComponent<MsgBox>();

		msgBox.msgLabelGO.GetComponent<TextMesh>().text = msg;

		for (int i = 0; i < options.Count; i++)
		{
			GameObject optGO = (GameObject)GameObject.Instantiate(msgBox.optionGO);
			TextMesh optLabelText = optGO.GetComponent<TextMesh>();
			optLabelText.text = options[i];

			ButtonScript buttonScript = optGO.GetComponent<ButtonScript>();
			msgBox.buttons.Add(buttonScript);
			// The caller's handler is added before the closing delegate, so it runs while the box
			// still exists.
			buttonScript.TouchUpInside += touchDownEventHandlers[i];
			// The option is parented to the box a few lines below, so this delegate finds this
			// MsgBox and closes it on touch-up.
			buttonScript.TouchUpInside += delegate(GameObject go)
			{ go.transform.parent.GetComponent<MsgBox>().Hide(); };
				
			optGO.transform.parent = msgBoxGO.transform;
			
			Vector3 opPos = msgBox.optionGO.transform.localPosition;
			// Options stack downward 36 units apart from the template: options 0, 1 and 2 sit at
			// y, y - 36 and y - 72.
			optGO.transform.localPosition = new Vector3(opPos.x, opPos.y - 36 * i, opPos.z);
		}
		
		// Destroy takes effect at the end of the frame, so the template's position was still
		// readable inside the loop.
		GameObject.Destroy(msgBox.optionGO);

		// Runs after the labels are set, since each collider's width is taken from the rendered
		// text.
		msgBox.RecalculateOptionsColliders();
		
		if (msgBoxCamera != null)
		{
			// Centers the box on the middle of the given camera's screen and keeps the prefab's
			// own z.
			Vector3 msgBoxGOPosition = msgBoxCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0));
			msgBoxGOPosition.z = msgBoxGO.transform.position.z;
			msgBoxGO.transform.position = msgBoxGOPosition;
		}
		
		// A box opened over another is pushed 1000 units along z. Hide pulls the new top box back
		// by the same amount when the box it closes stood in front of it.
		if (msgBoxesStack.Count > 0)
		{
			msgBox.gameObject.transform.localPosition += new Vector3(0, 0, 1000);
		}

		msgBoxesStack.Add(msgBox);

		// Scaling comes after positioning, so it shrinks the box around its pivot without moving
		// it.
		AdjustSizeIfNecessery(msgBoxGO);

		return msgBox;
    }

    /// <summary>
    /// Star variant: it disables all user interaction without checking for an engine. It does not
    /// add buttons to the list, recalculate colliders or center the box on a camera.
    /// </summary>
    public static MsgBox DisplayMsgBox(string msg, List<string> options, List<TouchEventHandler> touchDownEventHandlers, int starsNumber)
    {
		EngineUserInteraction.isUserInteractionEnabled = false;

        GameObject msgBoxGO = (GameObject)GameObject.Instantiate(Resources.Load("MsgBoxWithStars"));
        MsgBox msgBox = msgBoxGO.GetComponent<MsgBox>();

        msgBox.msgLabelGO.GetComponent<TextMesh>().text = msg;

        for (int i = 0; i < options.Count; i++)
        {
            GameObject optGO = (GameObject)GameObject.Instantiate(msgBox.optionGO);
            TextMesh optLabelText = optGO.GetComponent<TextMesh>();
            optLabelText.text = options[i];

            ButtonScript buttonScript = optGO.GetComponent<ButtonScript>();
            buttonScript.TouchUpInside += touchDownEventHandlers[i];
            buttonScript.TouchUpInside += delegate(GameObject go)
            { go.transform.parent.GetComponent<MsgBox>().Hide(); };

            optGO.transform.parent = msgBoxGO.transform;

            Vector3 opPos = msgBox.optionGO.transform.localPosition;
            optGO.transform.localPosition = new Vector3(opPos.x, opPos.y - 36 * i, opPos.z);
        }

        // For starsNumber n from 1 to 3, sstar1 to sstar n are shown and bstar n+1 to bstar3 stay
        // visible; for 2 that is sstar1, sstar2 and bstar3. Any other value leaves the prefab's
        // stars as they are.
        GameObject starsGO = msgBoxGO.transform.FindChild("stars").gameObject;
        if (starsNumber == 1)
        {
            starsGO.transform.FindChild("bstar1").gameObject.renderer.enabled = false;
            starsGO.transform.FindChild("bstar2").gameObject.renderer.enabled = true;
            starsGO.transform.FindChild("bstar3").gameObject.renderer.enabled = true;
            starsGO.transform.FindChild("sstar1").gameObject.renderer.enabled = true;
            starsGO.transform.FindChild("sstar2").gameObject.renderer.enabled = false;
            starsGO.transform.FindChild("sstar3").gameObject.renderer.enabled = false;
        }
        else if (starsNumber == 2)
        {
            starsGO.transform.FindChild("bstar1").gameObject.renderer.enabled = false;
            starsGO.transform.FindChild("bstar2").gameObject.renderer.enabled = false;
            starsGO.transform.FindChild("bstar3").gameObject.renderer.enabled = true;
            starsGO.transform.FindChild("sstar1").gameObject.renderer.enabled = true;
            starsGO.transform.FindChild("sstar2").gameObject.renderer.enabled = true;
            starsGO.transform.FindChild("sstar3").gameObject.renderer.enabled = false;
        }
        else if (starsNumber == 3)
        {
            starsGO.transform.FindChild("bstar1").gameObject.renderer.enabled = false;
            starsGO.transform.FindChild("bstar2").gameObject.renderer.enabled = false;
            starsGO.transform.FindChild("bstar3").gameObject.renderer.enabled = false;
            starsGO.transform.FindChild("sstar1").gameObject.renderer.enabled = true;
            starsGO.transform.FindChild("sstar2").gameObject.renderer.enabled = true;
            starsGO.transform.FindChild("sstar3").gameObject.renderer.enabled = true;
        }

        GameObject.Destroy(msgBox.optionGO);

        if (msgBoxesStack.Count > 0)
        {
            msgBox.gameObject.transform.localPosition += new Vector3(0, 0, 1000);
        }

        msgBoxesStack.Add(msgBox);

        AdjustSizeIfNecessery(msgBoxGO);

        return msgBox;
    }

    /// <summary>
    /// The interaction flags are turned back on only when an engine with user interactions exists.
    /// </summary>
    public void Hide() 
	{
		if (Globals.engine != null && Globals.engine.engineUserInteractions != null)
		{
			EngineUserInteraction.isUserInteractionEnabled = true;
			EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
		}

		// Removes this box first, so the box now on top can be brought back to the front before
		// this one is destroyed; it comes back only if it was pushed behind this one.
		msgBoxesStack.Remove(this);

		// Example: with box A at z 0 and box B opened over it at z 1000, closing A brings B back
		// to 0, while closing B leaves A where it is.
		if (msgBoxesStack.Count > 0 && msgBoxesStack[msgBoxesStack.Count - 1].transform.localPosition.z > transform.localPosition.z)
		{
			MsgBox msgBox = msgBoxesStack[msgBoxesStack.Count - 1];
			msgBox.gameObject.transform.localPosition -= new Vector3(0, 0, 1000);
		}
		
		// Destroy is deferred to the end of the frame, so the rest of the touch handlers on this
		// box still run.
		GameObject.Destroy(gameObject);
	}
	
	/// <summary>
	/// Shrinks the box to 0.7 of its scale when ScreenSizeHelper.isBigScreen reports true;
	/// otherwise the prefab scale is left unchanged.
	/// </summary>
	private static void AdjustSizeIfNecessery(GameObject gameObjectToResize)
	{
		if (ScreenSizeHelper.isBigScreen())
		{
			gameObjectToResize.transform.localScale *= 0.7f;
		}
	}

	public void RecalculateOptionsColliders ()
	{
		// Each collider's width is the text's world width divided by the button's x scale, which
		// gives local units: 120 world units at scale 2 become 60. The height is kept, depth is
		// set to 1 and the center is reset to the pivot.
		foreach (ButtonScript bScript in buttons)
		{
			( (BoxCollider)bScript.gameObject.collider).size = new Vector3(bScript.gameObject.renderer.bounds.size.x / bScript.gameObject.transform.localScale.x, ( (BoxCollider)bScript.gameObject.collider).size.y, 1);
			( (BoxCollider)bScript.gameObject.collider).center = new Vector3(0, 0, 0);
		}
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
