/*
 * Action that makes the target's NOSUIScene jump to and load the scene named in sceneName.
 */
using UnityEngine;
using Impossible.UI;


	public class NOSUIJumpToAction : Action {
		public string sceneName=string.Empty;
		
		public override void Execute(GameObject target) {
			target.GetComponent<NOSUIScene>().JumpToAndLoadScene(sceneName);
		}
	}
