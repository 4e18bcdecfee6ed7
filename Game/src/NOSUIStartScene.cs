/*
	The first scene that loads when the game launches.
*/

using System.Collections;

using UnityEngine;

using Impossible.Engine;
using Impossible.Net;

using Impossible.Simulation;
using Impossible.Debug;
using Impossible.Math;
using System.Collections.Generic;

using Impossible.Audio;


/*
	This class should only appear once in the start-up scene.
*/
public class NOSUIStartScene : NOSUIScene
{
	public override IEnumerator Start()
	{
		// This object survives the level load that this scene triggers below.
		DontDestroyOnLoad(gameObject.transform);
		// On Android, the data files must be uncompressed before any scene is chosen, because
		// later scenes read them.
		if(Application.platform == RuntimePlatform.Android)
		{
			// Normally, it's a bad idea to gate any game progress on this method being run.
			// However, Android OS relies on it for odb files to even exist in the app.
			yield return StartCoroutine(FuckedUpAndroidFix.UncompressDataFiles());
		}
		
		if(BBGameConfig.enablePromoUnlockFlow)
		{
			// Check if user has already viewed the promo.
			DoPromoCheck();
		}
		else
		{
			// Go straight to UI
			Application.LoadLevel("UI");
		}
		yield return StartCoroutine(base.Start());
	}
	
	public void DoPromoCheck()
	{
		// A temporary solution to the lack of our own profile system. The 
		// existence of a certain preference value determines if we should
		// show the promo code entry scene.
		if(PlayerPrefs.GetInt("unlocked") == 1)
		{
			Application.LoadLevel("UI");
		}
		
		// If glob or its state is null, this block loads nothing.
		if(glob != null && glob.state != null)
		{
			if (glob.state.profile.promoUnlocked)
			{
				// go to UI
				Application.LoadLevel("UI");
				
			}
			else
			{
				// go to promo screen
				Application.LoadLevel("UI - Promo");
			}
		}
	}
	
	private void Update()
	{

	}
	
}
