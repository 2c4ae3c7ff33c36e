using UnityEngine;


/// <summary>
/// Simple script that rotate the object when its created,
/// to a random direction based on its 3 angles rotation (min and max)
/// </summary>
public class CFX_Demo_RandomDir:MonoBehaviour
{
	public Vector3 min = new Vector3( 0, 0, 0 );
	public Vector3 max = new Vector3( 0, 360, 0 );
	
	void Start()
	{
		// Each angle is drawn independently from its own min..max range; the default only varies
		// the Y angle.
		transform.eulerAngles = new Vector3( 
                                    Random.Range( min.x, max.x ),
                                    Random.Range( min.y, max.y ),
                                    Random.Range( min.z, max.z ) );
	}
}
