using UnityEngine;

public class Fading : MonoBehaviour
{
	/// <summary>
	/// Drawn over the whole screen on every OnGUI call; the fade value is applied through GUI.color
	/// alpha.
	/// </summary>
	public Texture2D fadeOutTexture;	// Reference to texture
	public float fadeSpeed = 0.8f;		// Opacity speed

	private int drawDepth = -1000;		// Peace at the end
	private float alpha = 1.0f;			// Opacity
	/// <summary>
	/// Starts at -1 with alpha 1, so the scene begins fully covered and fades in.
	/// </summary>
	private int fadeDir = -1;			// Fade IN directly

	/// <summary>
	/// At fadeSpeed 0.8 a full fade from 0 to 1 takes 1 / 0.8 = 1.25 seconds.
	/// </summary>
	void OnGUI()
	{
		// alpha will change according to Fading Direction --- Time.delatTime makes it Independant from pc speed
		// Once a frame: OnGUI also runs for the layout and input events
		if (Event.current.type == EventType.Repaint)
			alpha += fadeDir * fadeSpeed * Time.deltaTime;
		// Limitation of Alpha to float values between 0 and 1
		alpha = Mathf.Clamp01 (alpha);

		GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, alpha);
		GUI.depth = drawDepth;
		GUI.DrawTexture (new Rect (0f, 0f, Screen.width, Screen.height), fadeOutTexture);
	}

	// Function to change Fading direction
	public float BeginFade (int Direction)
	{
		fadeDir = Direction;
		return (fadeSpeed);
	}


}
