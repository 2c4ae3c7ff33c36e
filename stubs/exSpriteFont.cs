// Stand-in for the ex2D plugin's sprite-font text component: it holds the text, nothing is drawn.
using UnityEngine;

public class exSpriteFont : MonoBehaviour
{
	public string text = "";
}
