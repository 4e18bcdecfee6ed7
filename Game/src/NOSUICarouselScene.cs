/*
 * Base for carousel menus. Awake finds the required Carousel and hides it. After the base scene
 * starts, Start expands the carousel, subscribes the abstract selection handler and shows it.
 * LoadScene collapses the carousel before loading the next scene.
 */
using System.Collections;
using UnityEngine;
using Impossible.UI;

/// <summary>
/// Carousel UI Scene
/// (replacement for Menu Choice objects, typically 4-item carousels)
/// </summary>
	public abstract class NOSUICarouselScene : NOSUIScene {
		protected Carousel carousel;
		
		public override void Awake() {
			base.Awake();
			carousel=Impossible.Engine.Objects.FindRequiredObject<Carousel>();
			carousel.gameObject.SetActiveRecursively(false);
		}
		
		public override IEnumerator Start () {
			yield return StartCoroutine(base.Start());
			carousel.Expand(0.5f,EaseType.Out);
			carousel.Selected+= HandleCarouselSelected;
			carousel.gameObject.SetActiveRecursively(true);
		}
		
		public override void LoadScene(string sceneName) {
			carousel.Collapse(0.5f,EaseType.In);
			base.LoadScene(sceneName);
		}
		
		// events
		public abstract void HandleCarouselSelected(Carousel sender);
	}
