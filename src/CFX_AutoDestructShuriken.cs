/*
 * Polls the attached particle system every half second after it is enabled. Once neither it nor
 * its child systems have live particles, it deactivates the object or destroys it.
 */
using System.Collections;
using UnityEngine;



[RequireComponent( typeof( ParticleSystem ) )]


/// <summary>
///  Simple script that destroy the particle when its dead
/// </summary>
public class CFX_AutoDestructShuriken:MonoBehaviour
{
	public bool OnlyDeactivate;

	void OnEnable()
	{
		StartCoroutine( "CheckIfAlive" );
	}

	IEnumerator CheckIfAlive()
	{
		while( true )
		{
			yield return new WaitForSeconds( 0.5f );

			if ( !GetComponent<ParticleSystem>().IsAlive( true ) )
			{
				if( OnlyDeactivate )
				{
					gameObject.SetActive(false);
				}else
                {
                    Destroy(gameObject);
                }
				// Leaving the loop ends the coroutine, and the next OnEnable starts a new one.
				break;
			}
		}

	}
}
