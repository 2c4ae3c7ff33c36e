// Stand-in for the iTween tween plugin: plain linear tweens over game time, one per kind on an object.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string kind;
	bool local, begun, relative;
	Vector3 from, to, by;
	float alpha, alphaFrom, duration, elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	static iTween Add(GameObject target, string kind, float time)
	{
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.kind == kind) Destroy(old);
		iTween tw = target.AddComponent<iTween>();
		tw.kind = kind;
		tw.duration = time;
		return tw;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { Add(target, "move", time).to = position; }
	/// <summary>
	/// Only the time, position and islocal keys are read; iTween's other keys, such as easetype,
	/// delay and oncomplete, are ignored by this stub.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tw = Add(target, "move", args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f);
		tw.to = (Vector3)args["position"];
		tw.local = args.ContainsKey("islocal") && (bool)args["islocal"];
	}
	public static void MoveBy(GameObject target, Vector3 amount, float time) { iTween tw = Add(target, "move", time); tw.by = amount; tw.local = true; tw.relative = true; }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { Add(target, "scale", time).to = scale; }
	public static void ScaleFrom(GameObject target, Vector3 scale, float time)
	{
		iTween tw = Add(target, "scale", time);
		tw.to = target.transform.localScale;
		target.transform.localScale = scale;
	}
	public static void FadeTo(GameObject target, float alpha, float time) { Add(target, "fade", time).alpha = alpha; }

	void Update()
	{
		if (!begun)
		{
			begun = true;
			from = kind == "scale" ? transform.localScale : local ? transform.localPosition : transform.position;
			if (relative) to = from + by;
			if (kind == "fade" && renderer != null) alphaFrom = renderer.material.color.a;
		}
		elapsed += Time.deltaTime;
		float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
		Vector3 v = Vector3.Lerp(from, to, t);
		if (kind == "scale") transform.localScale = v;
		else if (kind == "move" && local) transform.localPosition = v;
		else if (kind == "move") transform.position = v;
		else if (renderer != null)
		{
			Color c = renderer.material.color;
			c.a = alphaFrom + (alpha - alphaFrom) * t;
			renderer.material.color = c;
		}
		if (t >= 1) Destroy(this);
	}
}
