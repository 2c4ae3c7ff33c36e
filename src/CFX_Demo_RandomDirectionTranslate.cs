using UnityEngine;


/// <summary>
/// Simple script that translate the object when its created,
/// to a random direction base the the axis set in the inspector
/// </summary>
public class CFX_Demo_RandomDirectionTranslate:MonoBehaviour
{
	public Vector3 axis = Vector3.forward;
	public float speed = 30;
	public Vector3 baseDir = Vector3.zero;
	public bool gravity;
	
	private Vector3 dir;
	
	void Start()
	{
		// All components are non-negative, so the direction never points into negative axes.
		dir = new Vector3( Random.Range( 0f, 360f ), Random.Range( 0f, 360f ), Random.Range( 0f, 360f ) ).normalized;
		// A zero axis component removes that direction entirely.
		dir.Scale( axis );
		dir += baseDir;
	}
	
	void Update()
	{
		transform.Translate( dir * speed * Time.deltaTime );
		
		if ( gravity ) transform.Translate( Physics.gravity * Time.deltaTime );
	}
}
