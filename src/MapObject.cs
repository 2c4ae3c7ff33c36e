using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The bridge: the level's anchors and the joints and beams built between them. The anchors and the
/// bridge saved for this level and mode are built in Awake, before anything saves the history.
/// </summary>
public class MapObject : MonoBehaviour
{
	public List<Constraint> constraints = new List<Constraint>();
	public List<ParticlePoint> particlePoints = new List<ParticlePoint>();

	/// <summary>
	/// The level's budget and its anchor joints, set on the scene object.
	/// </summary>
	public int maxTotalCost;
	public Vector2[] anchors = new Vector2[0];

	const float GRID_STEP = 32f;
	const float ROAD_HEIGHT = 128f;

	public int cost
	{
		get
		{
			int sum = 0;
			foreach (Constraint c in constraints)
				sum += c.cost;
			return sum;
		}
	}

	void Awake()
	{
		foreach (Vector2 anchor in anchors)
			AddPoint(anchor, true);
		Load(PlayerPrefsMD5.GetString(Application.loadedLevelName + "Mode" + (int)GameModeHelper.currentMode));
	}

	ParticlePoint AddPoint(Vector2 pos, bool isAnchor)
	{
		ParticlePoint pp = new ParticlePoint(pos, isAnchor);
		pp.go = Instantiate(isAnchor ? Globals.basePoint : Globals.particlePoint) as GameObject;
		pp.go.transform.parent = Refs.BridgePartsParent.transform;
		pp.go.transform.localPosition = new Vector3(pos.x, pos.y, -1f);
		particlePoints.Add(pp);
		return pp;
	}

	public ParticlePoint AddParticlePoint(Vector2 pos)
	{
		return AddPoint(pos, false);
	}

	/// <summary>
	/// The beam's object is chosen as the preview chooses its sprite: the road when both ends lie at
	/// the road height, girders or the egg-timer shape by the same height rule.
	/// </summary>
	public Constraint AddConstraint(ParticlePoint pp1, ParticlePoint pp2, MaterialConfiguration config, bool isRoad)
	{
		Constraint c = new Constraint(pp1, pp2, config, isRoad);
		float y1 = pp1.vOriginalPos.y, y2 = pp2.vOriginalPos.y;
		GameObject prefab = Globals.constraintWithEggTimerShape;
		if (config.type == ConstraintType.SteelCable || isRoad)
			prefab = Globals.constraint;
		else if (((y1 >= ROAD_HEIGHT && y1 < 192f) || (y2 >= ROAD_HEIGHT && y2 < 192f)) && y1 >= ROAD_HEIGHT && y2 >= ROAD_HEIGHT)
			prefab = Globals.constraintWithTwoGirders;
		c.go = Instantiate(prefab) as GameObject;
		c.go.SetActive(true);
		c.go.transform.parent = Refs.BridgePartsParent.transform;
		PlaceConstraint(c);
		pp1.constraints.Add(c);
		pp2.constraints.Add(c);
		constraints.Add(c);
		return c;
	}

	/// <summary>
	/// Puts the beam's object between its joints' current positions, scaled to its length.
	/// </summary>
	public void PlaceConstraint(Constraint c)
	{
		Vector2 a = c.pp1.vCurrPos, b = c.pp2.vCurrPos;
		c.go.transform.localPosition = new Vector3((a.x + b.x) / 2, (a.y + b.y) / 2, 0f);
		float angle = a.x == b.x ? 90f : Mathf.Atan((b.y - a.y) / (b.x - a.x)) * 180 / Mathf.PI;
		c.go.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
		c.go.transform.localScale = new Vector3((b - a).magnitude / 128f, c.go.transform.localScale.y, 1f);
	}

	/// <summary>
	/// A joint no beam holds any more goes too; anchors never do.
	/// </summary>
	public void RemoveConstraint(Constraint c)
	{
		constraints.Remove(c);
		Destroy(c.go);
		foreach (ParticlePoint pp in new ParticlePoint[] { c.pp1, c.pp2 })
		{
			pp.constraints.Remove(c);
			if (!pp.isAnchor && pp.constraints.Count == 0)
			{
				particlePoints.Remove(pp);
				Destroy(pp.go);
			}
		}
	}

	public void RemoveAll()
	{
		foreach (Constraint c in constraints.ToArray())
			RemoveConstraint(c);
	}

	/// <summary>
	/// On the first touch the nearest joint within EngineUserInteraction.maxDistToPoint; otherwise
	/// only a joint on that grid point, nearer than half the grid step. Else null.
	/// </summary>
	public ParticlePoint GetParticlePointClosestTo(Vector2 p)
	{
		float reach = EngineUserInteraction.firstTouch ? EngineUserInteraction.maxDistToPoint : GRID_STEP / 2;
		ParticlePoint closest = null;
		float best = float.MaxValue;
		foreach (ParticlePoint pp in particlePoints)
		{
			float d = Vector2.Distance(pp.vCurrPos, p);
			if (d < reach && d < best)
			{
				best = d;
				closest = pp;
			}
		}
		return closest;
	}

	public List<Constraint> GetConstraintsInRange(Vector2 p, float range)
	{
		List<Constraint> result = new List<Constraint>();
		foreach (Constraint c in constraints)
		{
			if (c.DistanceToProjectingPoint(p) < range)
				result.Add(c);
		}
		return result;
	}

	/// <summary>
	/// Every joint starts the run where it was built, every beam whole at its built length.
	/// </summary>
	public void PrepareForSimulation()
	{
		foreach (ParticlePoint pp in particlePoints)
		{
			pp.vCurrPos = pp.vOriginalPos;
			pp.vPrevPos = pp.vOriginalPos;
		}
		foreach (Constraint c in constraints)
		{
			c.restLength = (c.pp2.vOriginalPos - c.pp1.vOriginalPos).magnitude;
			c.broken = false;
		}
	}

	/// <summary>
	/// Each joint carries half of every beam meeting at it.
	/// </summary>
	public void RecalculateParticlesMass()
	{
		foreach (ParticlePoint pp in particlePoints)
		{
			pp.mass = 0f;
			foreach (Constraint c in pp.constraints)
				pp.mass += c.restLength * c.config.massPerUnit / 2f;
		}
	}

	public void SaveToPlayerPrefsMD5(string key)
	{
		PlayerPrefsMD5.SetString(key, Save());
	}

	/// <summary>
	/// The bridge as built: "x,y,anchor" per joint, then "|", then "joint,joint,material,road" per beam.
	/// </summary>
	public string Save()
	{
		List<string> points = new List<string>();
		foreach (ParticlePoint pp in particlePoints)
			points.Add(pp.vOriginalPos.x.ToString(CultureInfo.InvariantCulture) + "," + pp.vOriginalPos.y.ToString(CultureInfo.InvariantCulture) + "," + (pp.isAnchor ? 1 : 0));
		List<string> beams = new List<string>();
		foreach (Constraint c in constraints)
			beams.Add(particlePoints.IndexOf(c.pp1) + "," + particlePoints.IndexOf(c.pp2) + "," + (int)c.config.type + "," + (c.isRoad ? 1 : 0));
		return string.Join(";", points.ToArray()) + "|" + string.Join(";", beams.ToArray());
	}

	/// <summary>
	/// Rebuilds the bridge from Save's text; the anchors stay and go back to their places.
	/// </summary>
	public void Load(string data)
	{
		RemoveAll();
		foreach (ParticlePoint anchor in particlePoints)
		{
			anchor.vCurrPos = anchor.vPrevPos = anchor.vOriginalPos;
			anchor.go.transform.localPosition = new Vector3(anchor.vOriginalPos.x, anchor.vOriginalPos.y, -1f);
		}
		if (string.IsNullOrEmpty(data))
			return;
		string[] parts = data.Split('|');
		List<ParticlePoint> points = new List<ParticlePoint>();
		foreach (string p in parts[0].Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			string[] v = p.Split(',');
			Vector2 pos = new Vector2(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture));
			ParticlePoint pp = v[2] == "1" ? particlePoints.Find(a => a.isAnchor && a.vOriginalPos == pos) : null;
			points.Add(pp ?? AddParticlePoint(pos));
		}
		foreach (string b in parts[1].Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			string[] v = b.Split(',');
			AddConstraint(points[int.Parse(v[0])], points[int.Parse(v[1])], Refs.MaterialsConfiguration.Config((ConstraintType)int.Parse(v[2])), v[3] == "1");
		}
	}
}
