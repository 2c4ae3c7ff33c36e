using UnityEngine;

/// <summary>
/// The test vehicle (layer 11): once started it drives forward each fixed step, carried by the banks
/// beyond the outermost anchors or by an unbroken beam under it; elsewhere it falls, at its driving
/// speed, and falling into the water ends the run with the fail screen.
/// </summary>
public class VehicleScript : MonoBehaviour
{
	public float speed = 120f;

	private bool driving = false;
	private float bankHeight;

	public void StartSimulation()
	{
		driving = true;
		bankHeight = transform.position.y;
	}

	void FixedUpdate()
	{
		if (!driving)
			return;
		float step = speed * Time.deltaTime;
		Vector3 pos = transform.position;
		// It climbs what rises at most half a step per step, and lands on what it falls onto.
		float ground = GroundUnder(pos.x + step, pos.y + step / 2);
		if (ground >= pos.y - step)
			transform.position = new Vector3(pos.x + step, ground, pos.z);
		else
			transform.position = new Vector3(pos.x, pos.y - step, pos.z);
	}

	/// <summary>
	/// The highest support at x no higher than top: the banks (beyond the outermost anchors, at the
	/// height the run started) or an unbroken beam, at its height between its joints as they move.
	/// </summary>
	float GroundUnder(float x, float top)
	{
		MapObject bridge = Globals.engine.bridge;
		float ground = float.MinValue, left = float.MaxValue, right = float.MinValue;
		foreach (ParticlePoint pp in bridge.particlePoints)
		{
			if (pp.isAnchor)
			{
				left = Mathf.Min(left, pp.vOriginalPos.x);
				right = Mathf.Max(right, pp.vOriginalPos.x);
			}
		}
		if ((x <= left || x >= right) && bankHeight <= top)
			ground = bankHeight;
		foreach (Constraint c in bridge.constraints)
		{
			Vector2 a = c.pp1.vCurrPos, b = c.pp2.vCurrPos;
			if (c.broken || a.x == b.x || x < Mathf.Min(a.x, b.x) || x > Mathf.Max(a.x, b.x))
				continue;
			float h = a.y + (b.y - a.y) * (x - a.x) / (b.x - a.x);
			if (h <= top && h > ground)
				ground = h;
		}
		return ground;
	}

	void OnTriggerEnter(Collider other)
	{
		if (driving && other.gameObject.name == "WaterCollider")
		{
			driving = false;
			Refs.GameplayGUI.hideGUI();
			GameObject.Find("Finish").GetComponent<ProgressController>().endScreen.GetComponent<EndGameGUI>().tryFailPopup();
		}
	}
}
