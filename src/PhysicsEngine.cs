using UnityEngine;

/// <summary>
/// Steps the bridge while a test run is on: Verlet joints under gravity, anchors fixed, beams pulled
/// back toward their rest length. Each beam shows its stress colour; a beam stretched or squeezed
/// past its material's limit breaks.
/// </summary>
public class PhysicsEngine : MonoBehaviour
{
	public MapObject bridge;
	public bool isSimulation = false;
	public EngineUserInteraction engineUserInteractions;

	public int iterations = 10;
	public float damping = 0.99f;

	void FixedUpdate()
	{
		if (isSimulation)
			Step(Time.deltaTime);
	}

	void Step(float dt)
	{
		Vector2 gravity = Physics.gravity;
		foreach (ParticlePoint pp in bridge.particlePoints)
		{
			if (pp.isAnchor)
				continue;
			Vector2 velocity = (pp.vCurrPos - pp.vPrevPos) * damping;
			pp.vPrevPos = pp.vCurrPos;
			pp.vCurrPos = pp.vCurrPos + velocity + gravity * (dt * dt);
		}

		// The stretch before the beams pull the joints back is the beam's stress.
		foreach (Constraint c in bridge.constraints)
		{
			if (c.broken)
				continue;
			float stress = Mathf.Abs((c.pp2.vCurrPos - c.pp1.vCurrPos).magnitude - c.restLength) / c.restLength;
			if (stress > c.config.maxStretch)
			{
				c.broken = true;
				c.go.SetActive(false);
				continue;
			}
			int index = (int)(stress / c.config.maxStretch * 127);
			Material[] colours = c.config.type == ConstraintType.SteelCable ? Globals.ropeConstraintMaterials : Globals.constraintMaterials;
			GameObject stressGO = ChildrenUtil.GetChild(c.go, "stress") ?? c.go;
			stressGO.renderer.material = colours[index];
		}

		for (int i = 0; i < iterations; i++)
		{
			foreach (Constraint c in bridge.constraints)
			{
				if (c.broken)
					continue;
				Vector2 delta = c.pp2.vCurrPos - c.pp1.vCurrPos;
				float length = delta.magnitude;
				float w1 = c.pp1.isAnchor || c.pp1.mass <= 0 ? 0 : 1f / c.pp1.mass;
				float w2 = c.pp2.isAnchor || c.pp2.mass <= 0 ? 0 : 1f / c.pp2.mass;
				if (length == 0 || w1 + w2 == 0)
					continue;
				Vector2 correction = delta * ((length - c.restLength) / length);
				c.pp1.vCurrPos = c.pp1.vCurrPos + correction * (w1 / (w1 + w2));
				c.pp2.vCurrPos = c.pp2.vCurrPos - correction * (w2 / (w1 + w2));
			}
		}

		foreach (Constraint c in bridge.constraints)
			bridge.PlaceConstraint(c);

		foreach (ParticlePoint pp in bridge.particlePoints)
			pp.go.transform.localPosition = new Vector3(pp.vCurrPos.x, pp.vCurrPos.y, -1f);
	}
}
