using UnityEngine;

/// <summary>
/// Scales the object by the physical screen width, measured in centimetres.
/// </summary>
public class AdjustSize : MonoBehaviour {

	/////////////////////////////////
	/// 	Parameters:			/////
	/// 
	/// 	#bigScreenScale	-> if screen is big, then object scale = bigScreenScale
	/// 	#smallScreenScale-> if screen is small, then object scale = smallScreenScale.
	/// 
	/// 	Set one or both of parameters for scaling this object depending on screen size.
	/// 
	/// 	#shouldAdjustSizeInStart -> shoud adjust size in start method
	/// 	#shouldAdjustSizeOnEnable -> shoud adjust size in OnEnable method
	/// 
	/// 	If neither is set, object scale is changed in awake method
	/// 
	/////////////////////////////////


	public float bigScreenScale = 0f;
	public float smallScreenScale = 0f; 
	
	public bool shouldAdjustSizeInStart = false;
	public bool shouldAdjustSizeOnEnable = false;

	/// <summary>
	/// Adjust sizes
	/// </summary>
	void Awake(){

		// With both flags set, scaling runs in OnEnable and again in Start.
		if (!shouldAdjustSizeInStart && !shouldAdjustSizeOnEnable) {
			AdjSize ();
		}
	}

	void Start(){

		if (shouldAdjustSizeInStart) {
			AdjSize();
		}
	}

	void OnEnable(){

		if (shouldAdjustSizeOnEnable) {
			AdjSize();
		}
	}

	void AdjSize(){
		
		if (bigScreenScale == 0 && smallScreenScale == 0) {
			return;
		}
		
		float dpi = Screen.dpi;
		float width = Screen.width;		
		// Pixels over dots per inch gives inches, times 2.54 gives centimetres: 720 px at 320 dpi
		// is 2.25 in, about 5.7 cm.
		float physicalSize = width / dpi * 2.54f;
		
		// Wider than 10 cm counts as big.
		bool bigScreen = physicalSize > 10;
		
		// if screen is small, then smallScreenScale var should be specified
		if (!bigScreen && smallScreenScale == 0) {
			return;
		}
		
		if (bigScreen && bigScreenScale == 0) {
			return;
		}
		
		if (bigScreen) {
			// Z scale is always set to 1.
			transform.localScale = new Vector3(bigScreenScale,bigScreenScale,1f);
		} else {
			transform.localScale = new Vector3(smallScreenScale,smallScreenScale,1f);
		}
	}
}
