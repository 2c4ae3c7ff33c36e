using UnityEngine;


/// <summary>
///  Simple script to rotate the demo particle emitter
/// </summary>
public class CFX2_AutoRotate:MonoBehaviour
{
	public Vector3 speed = new Vector3( 0, 40, 0 );
	
	void Update()
	{
		// Degrees per second per axis, independent of frame rate.
		transform.Rotate( speed * Time.deltaTime );
	}
}
