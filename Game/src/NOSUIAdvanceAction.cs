/*
 * Action that makes the target's NOSUIScene advance to and load the configured scene index.
 */
using UnityEngine;
using Impossible.UI;


	public class NOSUIAdvanceAction : Action {
		public int sceneIndex;
		
		public override void Execute(GameObject target) {
			target.GetComponent<NOSUIScene>().AdvanceAndLoadScene(sceneIndex);
		}
	}
