/*
 * Counts frames per wall-clock second and draws the last count at the top left. lastFPS adds one
 * because the frame that crosses the second is counted too, so 59 plus 1 gives 60.
 */
using UnityEngine;

public class FPSDisplayScript : MonoBehaviour
{
	float timeA;
	public int fps;
	public int lastFPS;

	public GUIStyle textStyle;

	// Use this for initialization
	void Start ()
	{
		timeA = Time.realtimeSinceStartup;
		DontDestroyOnLoad (this);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Time.realtimeSinceStartup - timeA <= 1) {
			fps++;
		} else {
			lastFPS = fps + 1;
			timeA = Time.realtimeSinceStartup;
			fps = 0;
		}
	}

	void OnGUI ()
	{
		GUI.Label (new Rect (10, 10, 30, 30), "FPS:" + lastFPS, textStyle);
	}
}
