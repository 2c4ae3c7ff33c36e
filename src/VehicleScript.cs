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
	private float leftBank = float.MaxValue, rightBank = float.MinValue;

	/// <summary>
	/// The banks lie beyond the level's outermost anchors, at the height the run starts.
	/// </summary>
	public void StartSimulation()
	{
		driving = true;
		bankHeight = transform.position.y;
		foreach (Vector2 anchor in Globals.engine.bridge.anchors)
		{
			leftBank = Mathf.Min(leftBank, anchor.x);
			rightBank = Mathf.Max(rightBank, anchor.x);
		}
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
	/// The highest support at x no higher than top: the banks or an unbroken beam, at its height
	/// between its joints as they move.
	/// </summary>
	float GroundUnder(float x, float top)
	{
		float ground = float.MinValue;
		if ((x <= leftBank || x >= rightBank) && bankHeight <= top)
			ground = bankHeight;
		foreach (Constraint c in Globals.engine.bridge.constraints)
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
