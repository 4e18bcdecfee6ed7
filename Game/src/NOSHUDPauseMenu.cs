/*
 * While enabled, freezes game time and draws Return, Restart and Quit buttons in scaled GUI space;
 * disabling restores normal time. Each button disables the menu first, so time resumes before a
 * restart or a scene advance.
 */
using Impossible.Engine;
using Impossible.UI;
using UnityEngine;

// Shows HUD pause menu buttons
public class NOSHUDPauseMenu : MonoBehaviour {

	public GUISkin skin;

	public void OnEnable(){
		Time.timeScale = 0;
	}
	
	public void OnDisable(){
		Time.timeScale = 1;	
	}
	
	public void OnGUI() {	
		MITETORScreenScaler screenScaler = Objects.FindRequiredObject<MITETORScreenScaler>();
		Vector2 GUISize = screenScaler.originalSize;
		Matrix4x4 oldMatrix = GUI.matrix;
		// Buttons are laid out at the scaler's original size, and the matrix maps them to the
		// screen; the old matrix is restored at the end.
		GUI.matrix = screenScaler.GUIMatrix;
		// We've only got 3 possible places for buttons, for now.
		float x, y, w, h;
		x = 1f * GUISize.x / 3;
		y = GUISize.y / 3;
		w = 1f * GUISize.x / 3;
		h = y - 70;
		// For a 960 by 640 original size, x is 320, w is 320 and h is about 143, and the rows
		// start near y 87, 240 and 403.
		if(GUI.Button(new Rect(x, 1 * y - y/2 - 20, w, h),
			"Return", skin.GetStyle("Button"))){
			enabled = false;
		}
		if(GUI.Button(new Rect(x, 2 * y - y/2 - 80, w, h),
			"Restart", skin.GetStyle("Button"))){
			enabled = false;
			Objects.FindRequiredObject<MITETORDriftRace>().Restart();
		}
		if(GUI.Button(new Rect(x, 3 * y - y/2 - 130, w, h),
			"Quit", skin.GetStyle("Button"))){
			enabled = false;
			Objects.FindRequiredObject<MITETORGlobal>().uiFlow.Advance().LoadScene();
		}
		
		GUI.matrix = oldMatrix;
	}
}
