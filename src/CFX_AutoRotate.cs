using UnityEngine;


/// <summary>
/// Simple script to rotate something
/// </summary>
public class CFX_AutoRotate:MonoBehaviour
{
	public Vector3 rotation;
	public Space space = Space.Self;
	
	void Update()
	{
		// Degrees per second, around local or world axes per space.
		transform.Rotate( rotation * Time.deltaTime, space );
	}
}
