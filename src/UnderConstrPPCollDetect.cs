using UnityEngine;

/// <summary>
/// Follows the preview joint and tells whether it overlaps the level's ground (objects tagged
/// "Ground").
/// </summary>
public class UnderConstrPPCollDetect : MonoBehaviour
{
	public bool isUCPPCollidingWithGround = false;

	private int groundContacts = 0;

	void FixedUpdate()
	{
		UnderConstructionSpritesManager ucsm = Refs.UnderConstructionSpritesManager;
		if (ucsm != null && ucsm.ParticlePoint != null)
			transform.position = ucsm.ParticlePoint.transform.position;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Ground")
		{
			groundContacts++;
			isUCPPCollidingWithGround = true;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag == "Ground")
		{
			groundContacts--;
			isUCPPCollidingWithGround = groundContacts > 0;
		}
	}

	/// <summary>
	/// The engine sends no exit for a hidden object: contacts are counted afresh each time it shows.
	/// </summary>
	void OnEnable()
	{
		groundContacts = 0;
		isUCPPCollidingWithGround = false;
	}
}
