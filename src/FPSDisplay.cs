/*
 * Draws frame time and FPS in the top-left corner from a smoothed frame time.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;

	void Update()
	{
		// Moving average weighted 0.1: at 0.02 s, a 0.03 s frame moves it to 0.021.
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
	}

	void OnGUI()
	{

		int w = Screen.width, h = Screen.height;
		
		
		GUIStyle style = new GUIStyle();
 
		// Band height is 2% of screen height with integer division: 1080 pixels gives 21.
		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 100;
		style.normal.textColor = Color.white;
        
		float msec = deltaTime * 1000.0f;

		float fps = 1.0f / deltaTime;

		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);

		GUI.Label(rect, text, style);
	}
}
