/*
 * Draws two vertical GUI sliders in the assigned skin, both bound to the same value.
 */
using UnityEngine;

/// <summary>
/// Vertical slider.
/// </summary>
public class VerticalSlider : MonoBehaviour 
{
	public GUISkin skin;
	public float vSliderValue;
	
	void OnGUI()
	{
		GUI.skin = skin;
		
		// The top end is 10 and the bottom end is 0.
		vSliderValue = GUI.VerticalSlider(new Rect(25, 25, 32, 300), vSliderValue, 10.0f, 0.0f);
		vSliderValue = GUI.VerticalSlider(new Rect(250, 25, 64, 600), vSliderValue, 10.0f, 0.0f);
	}
}
