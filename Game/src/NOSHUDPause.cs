/*
 * A double tap in the upper half of the screen enables the pause menu.
 */
using Impossible.Engine;
using UnityEngine;

// Shows the HUD pause menu
public class NOSHUDPause : MonoBehaviour {
	public void Update(){
		foreach(Touch touch in Input.touches){
			// Touch y is measured up from the bottom of the screen.
			if(touch.position.y > Screen.height/2f && touch.tapCount == 2){
				Objects.FindRequiredObject<NOSHUDPauseMenu>().enabled = true;
				break;
			}
		}
	}
}
