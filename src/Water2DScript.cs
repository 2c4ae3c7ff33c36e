/*
 * Scrolls the renderer's texture by a small fixed offset each physics step.
 */
using UnityEngine;

public class Water2DScript : MonoBehaviour {
	
	private Material m;
	private Vector2 v;
	// Use this for initialization
	void Awake () {
		m = renderer.material;
		v = new Vector2(0.00066f,0.00033f);
	}
	
	void FixedUpdate () {
		 m.mainTextureOffset += v;
		
	}
	
}
