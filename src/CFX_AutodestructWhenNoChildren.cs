using UnityEngine;


/// <summary>
/// Destroys the gameobject when it has no child
/// </summary>
public class CFX_AutodestructWhenNoChildren:MonoBehaviour
{
	void Update()
	{
		// Childless from the start means destroyed on the first Update.
		if ( transform.childCount == 0 )
        {
            Destroy(gameObject);
        }
	}
}
