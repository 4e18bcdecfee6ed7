/*
 * Scene whose Start only returns the base coroutine and whose LoadData does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Impossible.UI;
using Impossible.Graphics;
using Impossible.Engine;
using Impossible.Game;


	public class NOSUIHelpScene : NOSUIScene {
		
		public override IEnumerator Start () {
			return base.Start();
		}

		public void LoadData()
		{
		}
	}
