using UnityEngine;

/// <summary>
/// A beam between two joints.
/// </summary>
public class Constraint
{
	public ParticlePoint pp1;
	public ParticlePoint pp2;
	public MaterialConfiguration config;
	/// <summary>
	/// True when both joints lie at the road height.
	/// </summary>
	public bool isRoad;
	public float restLength;
	public bool broken;
	public GameObject go;

	public Constraint(ParticlePoint pp1, ParticlePoint pp2, MaterialConfiguration config, bool isRoad)
	{
		this.pp1 = pp1;
		this.pp2 = pp2;
		this.config = config;
		this.isRoad = isRoad;
		restLength = (pp2.vOriginalPos - pp1.vOriginalPos).magnitude;
	}

	/// <summary>
	/// Length times the price per unit, truncated as the preview's Cost is.
	/// </summary>
	public int cost
	{
		get { return (int)((pp1.vOriginalPos - pp2.vOriginalPos).magnitude * config.costPerUnit); }
	}

	/// <summary>
	/// Distance from p to the beam's segment: to the nearest end when p projects outside it.
	/// </summary>
	public float DistanceToProjectingPoint(Vector2 p)
	{
		Vector2 a = pp1.vCurrPos;
		Vector2 ab = pp2.vCurrPos - a;
		float lengthSq = ab.x * ab.x + ab.y * ab.y;
		float t = lengthSq == 0 ? 0 : ((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / lengthSq;
		t = Mathf.Clamp01(t);
		return Vector2.Distance(p, a + ab * t);
	}
}
