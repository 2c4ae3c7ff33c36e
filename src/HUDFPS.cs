using UnityEngine;

public class HUDFPS : MonoBehaviour
{
     public bool dontDestroyOnLoad;
     private float accum; // FPS accumulator for the interval
     private int frames; // Frames drawn over the interval
     private float timeleft; // Left time for current interval
     public float updateInterval = 0.5f;

     void Start () 
     {        
		if (dontDestroyOnLoad)
		{
			// Keeps the counter alive across scene loads when the flag is set.
			DontDestroyOnLoad(this);
		}
		if (!guiText)
		{
			Debug.Log ("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		timeleft = updateInterval;  
		// Moves the text toward the top-left area; offsets are in screen pixels.
		gameObject.GetComponent<GUIText>().pixelOffset = new Vector2(-Screen.width / 2 + 350, Screen.height / 2 - 5);
     }

     void Update () 
     {
         timeleft -= Time.deltaTime;
         // Each frame adds its instantaneous rate scaled by timeScale. Dividing by frames gives
         // the mean; for example, 30 frames at 60 FPS over 0.5 s give 60.
         accum += Time.timeScale/Time.deltaTime;
         ++frames;
         
         
         // Interval ended - update GUI text and start new interval
         if( timeleft <= 0.0 )
         {
             // display two fractional digits (f2 format)
             float fps = accum/frames;
             string format = System.String.Format("{0:F2} FPS", fps);
             guiText.text = format;
             if (fps < 30f && fps >= 10f)
             {
                 guiText.material.color = Color.cyan;
             }
             else if (fps < 10f)
             {
                 guiText.material.color = Color.red;
             }
             else
             {
                 guiText.material.color = Color.green;
             }
             // Resets the counters so each interval is measured on its own.
             timeleft = updateInterval;
             accum = 0.0f;
             frames = 0;
         }
     }
}
