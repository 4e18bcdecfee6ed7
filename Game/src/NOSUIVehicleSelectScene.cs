/*
	Vehicle select scene.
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
 * Concrete class that implements vehicle selection.
 */
public class NOSUIVehicleSelectScene : NOSUISelectScene
{
	List<VehicleInfo> vehicleInfoList;
	
	public GameObject lockIcon;

	/*
	 * Goes through the list of available vehicles, instatiates plane/texture pairs
	 * for each of them that it feeds to NOSUISelectScene.AddSelection(). These represent the 
	 * initial vehicle list.
	 */
	public override IEnumerator LoadSelections()
	{
		// The list order sets the carousel index used by MakeSelection and
		// IsSelectedVehicleUnlocked.
		vehicleInfoList = Vehicles.GetInfoList();
		
		foreach(VehicleInfo vehicleInfo in vehicleInfoList)
		{
			Textures.LoadRequest titleLoadReq = Textures.Load(vehicleInfo.titleImageFilename);
			Textures.LoadRequest previewLoadReq = Textures.Load(vehicleInfo.previewImageFilename);
			
			yield return titleLoadReq.Wait();
			yield return previewLoadReq.Wait();
			
			AddSelection(GraphicBillboards.Create(titleLoadReq.Texture, carouselShader, carouselGraphicScale).transform, GraphicBillboards.Create(previewLoadReq.Texture, carouselShader, carouselGraphicScale));
		}
	}
	
	/*
	 * Entry point from base class to enable custom handling of vehicle selection.
	 */
	public override void MakeSelection(int index)
	{
		lockIcon.active = false;
		
		// Vehicle, paint and sound are written before the lock check, so a locked pick is still
		// stored when routed to the promo scene.
		raceSettings.GetHumanCompetitorSettings().vehicleName = vehicleInfoList[index].vehicleName;
		raceSettings.GetHumanCompetitorSettings().vehiclePaintSchemeName = vehicleInfoList[index].paintSchemeName;
		raceSettings.competitorSettings[0].vehicleSoundSchemeName = vehicleInfoList[index].soundSchemeName;

		if (IsSelectedVehicleUnlocked)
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
	 * Handles vehicle cross-fade
	 */
	public override void HandleCarouselSelectionChanging(Carousel sender)
	{
		base.HandleCarouselSelectionChanging(sender);
		
		// Also show or hide the lock icon
		lockIcon.renderer.enabled = ! IsSelectedVehicleUnlocked;
		

	}
	
	/*
	 * returns true if selected vehicle is unlocked, false if it's not.
	 */
	public bool IsSelectedVehicleUnlocked
	{
		get
		{
			// Unlock level 0 is always open. Any other level is open only when the current profile
			// has promoUnlocked set.
			return vehicleInfoList[carousel.NearestItemIndex].unlockLevel == 0 || MITETORProfiles.Current.promoUnlocked;
		}
	}
}
