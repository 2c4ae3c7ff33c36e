/*
 * Places the help labels beside the on-screen controls they explain. ArrangeTexts reads each
 * control's local position from the fields ending in BS and moves the matching label by a fixed
 * offset, so it must run after those controls are placed. Every field it reads has to be assigned
 * in the inspector, or the call throws a NullReferenceException.
 */
using UnityEngine;

public class HelpTexts : MonoBehaviour
{
	/// <summary>
	/// Label objects that ArrangeTexts moves; most pair with a control field below sharing the same
	/// stem.
	/// </summary>
	public GameObject clearAll;

	public GameObject grid;

	public GameObject hint;

	public GameObject mainMenu;

	public GameObject budget;

	public GameObject test;
	
	public GameObject undo;

	public GameObject mode;

	public GameObject materials;

	public GameObject help;

	/// <summary>
	/// Controls whose local positions anchor the labels. The offsets are applied in local
	/// coordinates, so they line up only when a label and its control share a parent.
	/// </summary>
	public GameObject clearAllBS;
	
	public GameObject gridBS;

	public GameObject helpBS;

	public GameObject hintBS;

	public GameObject mainMenuBS;

	public GameObject budgetBS;
	
	public GameObject testBS;

	public GameObject undoBS;
	
	public GameObject modeBS;

	public GameObject materialBS;

	// --------------------------------------------------------------------
	public void ArrangeTexts()
	{
		// clearAll sits 130 units left of its control and 50 above it; z is copied so the label
		// keeps the control's depth.
		clearAll.transform.localPosition = new Vector3(clearAllBS.transform.localPosition.x - 130, 
		                                               clearAllBS.transform.localPosition.y + 50, 
		                                               clearAllBS.transform.localPosition.z);
		
		grid.transform.localPosition = new Vector3(gridBS.transform.localPosition.x + 50, 
		                                           gridBS.transform.localPosition.y, 
		                                           gridBS.transform.localPosition.z);

		// help is placed from gridBS, not from a control of its own: same x as the grid label and
		// 44 units lower.
		help.transform.localPosition = new Vector3(gridBS.transform.localPosition.x + 50, 
		                                           gridBS.transform.localPosition.y - 44, 
		                                           gridBS.transform.localPosition.z);
		
		mode.transform.localPosition = new Vector3(modeBS.transform.localPosition.x - 70, 
		                                           modeBS.transform.localPosition.y, 
		                                           modeBS.transform.localPosition.z);
		
		undo.transform.localPosition = new Vector3(undoBS.transform.localPosition.x - 50, 
		                                           undoBS.transform.localPosition.y + 10, 
		                                           undoBS.transform.localPosition.z);
		
		test.transform.localPosition = new Vector3(testBS.transform.localPosition.x + 100, 
		                                           testBS.transform.localPosition.y + 50, 
		                                           testBS.transform.localPosition.z);
		
		mainMenu.transform.localPosition = new Vector3(mainMenuBS.transform.localPosition.x + 80, 
		                                               mainMenuBS.transform.localPosition.y, 
		                                               mainMenuBS.transform.localPosition.z);
		
		// hint and budget are rebuilt from their own positions, so they stay where the scene put
		// them.
		hint.transform.localPosition = new Vector3(hint.transform.localPosition.x, 
		                                           hint.transform.localPosition.y, 
		                                           hint.transform.localPosition.z);
		
		budget.transform.localPosition = new Vector3(budget.transform.localPosition.x, 
		                                             budget.transform.localPosition.y, 
		                                             budget.transform.localPosition.z);
		
		// materials mixes anchors: x from undoBS (50 to the left, like undo), y 73 below
		// materialBS, and z 500 beyond it.
		materials.transform.localPosition = new Vector3(undoBS.transform.localPosition.x - 50, 
		                                                materialBS.transform.localPosition.y - 73, 
		                                                materialBS.transform.localPosition.z + 500);
	}
}
