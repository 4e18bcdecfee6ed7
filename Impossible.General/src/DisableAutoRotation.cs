/*
 * Clears all four autorotate flags on the iPhone keyboard in Awake, so it rotates to no
 * orientation.
 */
using UnityEngine;

namespace Impossible.General
{
	public class DisableAutoRotation : MonoBehaviour
	{
		public void Awake()
		{
			iPhoneKeyboard.autorotateToPortrait = false;
			iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
			iPhoneKeyboard.autorotateToLandscapeRight = false;
			iPhoneKeyboard.autorotateToLandscapeLeft = false;
		}
	}
}
