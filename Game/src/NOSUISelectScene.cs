/*
	Select scene base class.
*/

using System.IO;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Impossible.Simulation;
using Impossible.Debug;
using Impossible.Math;
using Impossible.Net;
using Impossible.Engine;
using Impossible.Game;
using Impossible.Game.Racing;
using Impossible.UI;

public abstract class NOSUISelectScene : NOSUICarouselScene
{
	public Transform	previewer;
	public Shader		carouselShader;
	public Texture		carouselHighlightTexture;
	public float		carouselGraphicScale;
	public float		carouselHighlightScale;
	
	public List<GraphicBillboard>	previews;

	/*
	 * Iterator through which the Select class is supposed to load in the selections to display.
	 */
	public abstract IEnumerator LoadSelections();

	/*
	 * Discrete selection point. Occurs on the Select event of the carousel.
	 */
	public abstract void MakeSelection(int index);

	/// <summary>
	/// Waits for the base scene's Start first, then makes sure previews exists. If carousel is
	/// missing, it logs and stops, so no handler is attached and LoadSelections never runs.
	/// </summary>
	public override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		if (previews == null)
			previews = new List<GraphicBillboard>();
		
		if (carousel == null)
		{
			Logs.Warn("UI requires a carousel object");
			yield break;
		}
			
		carousel.SelectionChanging += HandleCarouselSelectionChanging;
		
		// Runs only after the handler is subscribed, so carousel items added while loading already
		// drive the preview fades.
		yield return StartCoroutine(LoadSelections());
	}
	
	public void AddSelection(Transform graphicTransform, GraphicBillboard preview)
	{
		// Each preview starts parented under previewer at its origin, fully transparent and
		// inactive until the carousel moves near it.
		preview.transform.parent = previewer;
		preview.transform.localPosition = Vector3.zero;
		preview.transform.localRotation = Quaternion.identity;
		preview.Alpha = 0.0f;
		preview.gameObject.SetActiveRecursively(false);
		
		// One preview and one carousel item are added per call, so index i in previews matches
		// carousel item i.
		previews.Add(preview);
		
		carousel.AddItem(graphicTransform, GraphicBillboards.Create(carouselHighlightTexture, carouselShader, carouselHighlightScale).transform);
	}
	
	public override void HandleCarouselSelected(Carousel sender)
	{
		MakeSelection(sender.SelectedItemIndex);
	}
	
	public virtual void HandleCarouselSelectionChanging(Carousel sender)
	{
		for(int i=0; i < previews.Count; i++)
		{
			// The value serves as both alpha and visibility: 0.5 gives a half-transparent active
			// preview, and anything at or below 0.0001 deactivates it.
			float deviation = sender.DeviationFromItem(i);
			
			previews[i].gameObject.active = (deviation > 0.0001f);
			previews[i].Alpha = deviation;
		}
	}
}
