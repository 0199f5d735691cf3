/*
 * Shows the frame rate, averaged over about one second, in a label near the bottom-right corner of
 * the screen.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
	private const float updateTime =1f;
		
	private float frames;
	private float time;
	private string fps = string.Empty;
	
	void Update()
		{
		time += Time.deltaTime;
		// Example: 60 frames counted over 1.01 s gives FPS: 59.41, and both counters then start
		// again.
		if(time >= updateTime) 
			{
			fps = "FPS: " +(frames/time).ToString("f2");
			time = 0;
			frames = 0;
			}
		frames++;
		}
	void OnGUI()
		{
		GUI.Label(new Rect(Screen.width - 100, Screen.height - 45, 100, 20), fps);
		}
}
