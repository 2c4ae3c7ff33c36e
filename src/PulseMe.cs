using UnityEngine;

/// <summary>
/// Pulses its object's scale around the scale it started with until StopAnimation.
/// </summary>
public class PulseMe : MonoBehaviour
{
	public float amplitude = 0.1f;
	public float speed = 6f;

	private Vector3 baseScale;
	private bool pulsing = true;
	private float phase;

	void Start()
	{
		baseScale = transform.localScale;
	}

	void Update()
	{
		if (!pulsing)
			return;
		phase += Time.deltaTime * speed;
		transform.localScale = baseScale * (1f + amplitude * Mathf.Sin(phase));
	}

	public void StopAnimation()
	{
		pulsing = false;
		transform.localScale = baseScale;
	}
}
