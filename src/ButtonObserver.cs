/*
 * Turns single-pointer presses into button events for ButtonScript components on the camera's
 * objects. On press, the hit with the smallest collider z on the allowed layer is stored; on
 * release over that same object it gets OnTouchUpInside. A release elsewhere, or on another layer,
 * sends OnTouchUpOutside to the stored object instead. The stored object is cleared after each
 * release outcome.
 */
using UnityEngine;

public class ButtonObserver : MonoBehaviour {
		
	void Start () {
		curCamera = GetComponent<Camera>();
	}
	
	void Update () {
		// handle multi touch conflicts
		if(Input.touchCount > 1)
			return;
		
		// Mouse-button state is read here, so with one touch the same events come from the touch.
		bool mouseDown = Input.GetMouseButtonDown(0);
		bool mouseUp = Input.GetMouseButtonUp(0);
		
		if(mouseDown || mouseUp) {
			Vector2 mousePos = Input.mousePosition;
			Ray ray = curCamera.ScreenPointToRay(mousePos);
		    if (Physics.Raycast(ray)) {
				
				RaycastHit[] hits = Physics.RaycastAll(ray);
				
				// no hit
				if(hits.Length == 0) {
					if(objectTappedOnMouseDown != null) {
						ButtonScript bs = objectTappedOnMouseDown.GetComponent<ButtonScript>();
						if(bs != null) {
							bs.OnTouchUpOutside();
						}
						objectTappedOnMouseDown = null;
					}
					return;
				}
				
				// The closest object is chosen by its transform's z position, not by ray distance.
				RaycastHit closestHit = hits[0];
				foreach(RaycastHit hit in hits) {
					if(hit.collider.transform.position.z < closestHit.collider.transform.position.z)
						closestHit = hit;
				}
				
				
				
					if(closestHit.collider.gameObject.layer == allowedLayer) {
						if(mouseDown) {
							objectTappedOnMouseDown = closestHit.collider.gameObject;
							ButtonScript bs = closestHit.collider.GetComponent<ButtonScript>();
							if(bs != null) {
								bs.OnTouchDown();
							}
						}
						if(mouseUp) {
							// A release counts as inside only on the very object that was pressed;
							// e.g. pressing A and releasing over B sends OnTouchUpOutside to A.
							if(objectTappedOnMouseDown != null && objectTappedOnMouseDown == closestHit.collider.gameObject) {
								ButtonScript bs = closestHit.collider.GetComponent<ButtonScript>();
								if(bs != null) {
									bs.OnTouchUpInside();
								}
							}
							else {
								ButtonScript bs = null;
								if(objectTappedOnMouseDown != null) {
									bs = objectTappedOnMouseDown.GetComponent<ButtonScript>();
								}
								if(bs != null) {
									bs.OnTouchUpOutside();
								}
							}
							objectTappedOnMouseDown = null;
						}
					}		
					else {
					ButtonScript bs = null;
					if(objectTappedOnMouseDown != null) {
					 	bs = objectTappedOnMouseDown.GetComponent<ButtonScript>();
					}
					if(bs != null) {
						bs.OnTouchUpOutside();
					}
					objectTappedOnMouseDown = null;
			     }
			}	
			else {
				// A click that hits nothing ends any pending press as an outside release.
				if(objectTappedOnMouseDown != null) {
					ButtonScript bs = objectTappedOnMouseDown.GetComponent<ButtonScript>();
					if(bs != null) {
						bs.OnTouchUpOutside();
					}
					objectTappedOnMouseDown = null;
				}
			}
		}
	}
	
	public static ButtonObserver Instance {
		get {
			if(instance == null) {
				// Found lazily in the scene; null is returned with an error logged if none exists.
				instance = FindObjectOfType(typeof(ButtonObserver)) as ButtonObserver;
				if(instance == null) {
					Debug.LogError("ButtonObserver does not exist!!!");
					return null;
				}
			}
			
			return instance;
		}
	}
	
	
	public int allowedLayer;
	
	private Camera curCamera;
	
	private GameObject objectTappedOnMouseDown;
	
	private static ButtonObserver instance;
}
