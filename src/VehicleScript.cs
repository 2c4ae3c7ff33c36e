using UnityEngine;

/// <summary>
/// The test vehicle (layer 11): once started it drives forward each fixed step; falling into the
/// water ends the run with the fail screen.
/// </summary>
public class VehicleScript : MonoBehaviour
{
	public float speed = 120f;

	private bool driving = false;

	public void StartSimulation()
	{
		driving = true;
	}

	void FixedUpdate()
	{
		if (driving)
			transform.localPosition += new Vector3(speed * Time.deltaTime, 0, 0);
	}

	void OnTriggerEnter(Collider other)
	{
		if (driving && other.gameObject.name == "WaterCollider")
		{
			driving = false;
			GameObject.Find("Finish").GetComponent<ProgressController>().endScreen.GetComponent<EndGameGUI>().tryFailPopup();
		}
	}
}
