/*
 * Moves the object by a fixed offset every physics step.
 */
using UnityEngine;

public class BaloonController : MonoBehaviour {

	public Vector3  dir = new Vector3(-0.2f,0,0);

	void FixedUpdate () {
		transform.position += dir;
	}

}
