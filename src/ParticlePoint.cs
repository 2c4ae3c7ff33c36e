using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A joint of the bridge: where it was built, where the test run has moved it, and its beams.
/// </summary>
public class ParticlePoint
{
	public Vector2 vOriginalPos;
	public Vector2 vCurrPos;
	public Vector2 vPrevPos;
	public float mass = 1f;
	/// <summary>
	/// An anchor is fixed in a test run and is never removed.
	/// </summary>
	public bool isAnchor;
	public GameObject go;
	public List<Constraint> constraints = new List<Constraint>();

	public ParticlePoint(Vector2 pos, bool isAnchor)
	{
		vOriginalPos = pos;
		vCurrPos = pos;
		vPrevPos = pos;
		this.isAnchor = isAnchor;
	}

	public bool isConnectedWith(ParticlePoint pp)
	{
		foreach (Constraint c in constraints)
		{
			if (c.pp1 == pp || c.pp2 == pp)
				return true;
		}
		return false;
	}
}
