using System.Collections;
using UnityEngine;



/// <summary>
///  Fix that allow to use particle emit sub-emitter
///  on threaded shuriken systems
/// </summary>
public class CFX_ShurikenThreadFix:MonoBehaviour
{
	private ParticleSystem[] systems;

	void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		int i = 0, count = systems.Length;
		// Emission stays off for one frame, then WaitFrame turns it back on.
		for( ; i < count; ++i )systems[i].enableEmission = false;

		StartCoroutine( "WaitFrame" );
	}

	IEnumerator WaitFrame()
	{
		yield return null;
		int i = 0, count = systems.Length;
		for( ; i < count; ++i ) 
        {
            systems[i].enableEmission = true;
            // True restarts child systems too.
            systems[i].Play(true);
        }
	}
}
