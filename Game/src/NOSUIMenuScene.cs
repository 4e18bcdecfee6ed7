/*
 * Main menu carousel. Start loads the social libraries when glob exists, and a carousel pick
 * advances to the scene at the selected item's index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Impossible.UI;
using Impossible.Social;


	public class NOSUIMenuScene : NOSUICarouselScene {
		
		public override IEnumerator Start () {
			if (glob != null) {
				glob.socialNetworks.LoadSocialLibs();
			}
			yield return StartCoroutine(base.Start());
		}
		
		public override void HandleCarouselSelected(Carousel sender) {
			AdvanceAndLoadScene(sender.SelectedItemIndex);
		}
	
	}
