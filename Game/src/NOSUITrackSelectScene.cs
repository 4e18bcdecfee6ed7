/*
	Track select scene.
*/

using System.Collections;

using UnityEngine;

using Impossible.Game;
using Impossible.Game.Racing;
using Impossible.UI;
using Impossible.Engine;
using Impossible.Debug;

using System.Collections.Generic;

/*
 * Concrete class that implements race track selection. 
 */

public class NOSUITrackSelectScene : NOSUISelectScene
{
	List<TrackInfo> trackInfoList;
	
	public GameObject lockIcon;

	/*
	 * Goes through the list of available track environments, instatiates plane/texture pairs
	 * for each of them that it feeds to NOSUISelectScene.AddSelection(). This is the initial selection
	 * of tracks the user can pick from
	 */
	public override IEnumerator LoadSelections()
	{
		// Get generic track list
		trackInfoList = Tracks.GetInfoList();

		// Get the image for each item
		foreach (TrackInfo trackInfo in trackInfoList)
		{
			// Both requests are issued before either wait. The list order sets the carousel index
			// that MakeSelection and IsSelectedTrackUnlocked use to read trackInfoList.
			Textures.LoadRequest titleLoadReq = Textures.Load(trackInfo.titleImageFilename);
			Textures.LoadRequest previewLoadReq = Textures.Load(trackInfo.previewImageFilename);
			
			yield return titleLoadReq.Wait();
			yield return previewLoadReq.Wait();
			
			AddSelection(GraphicBillboards.Create(titleLoadReq.Texture, carouselShader, carouselGraphicScale).transform, GraphicBillboards.Create(previewLoadReq.Texture, carouselShader, carouselGraphicScale));
		}
	}

	/*
	 * Entry point from base class to enable custom handling of track selection. 
	 */
	public override void MakeSelection(int index)
	{
		lockIcon.active = false;
		
		// An existing RaceSettings is reused; otherwise a new one is created and kept across scene
		// loads.
		RaceSettings raceSettings = FindObjectOfType(typeof(RaceSettings)) as RaceSettings;
		
		//	Add track settings if the race settings don't have any
		if (raceSettings == null)
		{
			raceSettings = ScriptableObject.CreateInstance(typeof(RaceSettings)) as RaceSettings;
			DontDestroyOnLoad(raceSettings);
		}

		// Each pick replaces the track settings with a fresh instance, so no earlier track choice
		// carries over.
		raceSettings.trackSettings = ScriptableObject.CreateInstance<TrackSettings>();
		raceSettings.trackSettings.environmentName = trackInfoList[index].name;

		// The track name is stored even when locked. The lock check reads the nearest carousel
		// item, not the index argument.
		if (IsSelectedTrackUnlocked)
		{
			AdvanceAndLoadScene(0);
		}
		else
		{ 
			Application.LoadLevel("UI - Promo");
		}
	}
	
	public override void RetreatAndLoadScene()
	{
		lockIcon.active = false;
		base.RetreatAndLoadScene();
	}

	/*
	 * Belays track/texture fading to the base class, but also controls whether or not
	 * the unlock icon is visible.
	 */
	public override void HandleCarouselSelectionChanging(Carousel sender)
	{
		base.HandleCarouselSelectionChanging(sender);
		
		// Also show or hide the lock icon
		lockIcon.renderer.enabled = !IsSelectedTrackUnlocked;
	}
	
	/*
	 * If the actively selected track is locked, returns false, otherwise true. 
	 */
	public bool IsSelectedTrackUnlocked
	{
		get
		{
			// Unlock level 0 is always open. Any other level is open only when the current profile
			// has promoUnlocked set.
			return trackInfoList[carousel.NearestItemIndex].unlockLevel == 0 || MITETORProfiles.Current.promoUnlocked;
		}
	}
}
