using UnityEngine;
using Impossible.Graphics;
using Impossible.Engine;
using Impossible.UI;
using Impossible.Game;
using Impossible.Net;
using Impossible.Math;
using Impossible.Simulation;
using Impossible.Audio;

/// <summary>
/// Scales GUILayout2 to available screen area
/// </summary>

	[ExecuteInEditMode]
	public class MITETORScreenScaler : MonoBehaviour {
		/// <summary>
		/// Layout size the GUI is authored for; the viewport keeps this 3:2 aspect and GUI scale is
		/// measured against it.
		/// </summary>
		public Vector2 originalSize=new Vector2(960,640); // original GUI size	
		public Vector2 scale=Vector2.one;
		public bool broadcast=true; // send scale to all other scene objects

		public Matrix4x4 GUIMatrix {
			// Offsets GUI drawing by the letterboxed viewport origin and scales it so code can lay
			// out in originalSize units.
			get { return Matrix4x4.TRS(new Vector3(camera.pixelRect.x,camera.pixelRect.y,0),Quaternion.identity,new Vector3(scale.x,scale.y,1)); }
		}
		
		public void Start(){
			// setup camera viewport and scale GUI
			UpdateViewport();
			UpdateGUI();
		}
		
		/// <summary>
		/// Letterboxes or pillarboxes the camera so the GUI is never stretched.
		/// </summary>
		private void UpdateViewport() {
			// Reduce width or height of camera viewport to maintain original aspect
			float originalAspect=originalSize.x/originalSize.y;
			float screenAspect=(float)Screen.width/Screen.height;

			Rect newRect=new Rect();
			float viewportSize;
			// Wider screen: full height, width trimmed and centred. Example on 1136x640: width
			// 960/1136 ≈ 0.845, x ≈ 0.077.
			if (screenAspect>originalAspect) {
				viewportSize=Screen.height*originalAspect;
				newRect.height = 1;
				newRect.width = viewportSize / Screen.width;
				newRect.y = 0;
				newRect.x = (1 - newRect.width) / 2;
			} else {
				viewportSize=Screen.width/originalAspect;
				newRect.width = 1;
				newRect.height = viewportSize / Screen.height;
				newRect.x = 0;
				newRect.y = (1 - newRect.height) / 2;
			}
            camera.rect = newRect;
        }

		/// <summary>
		/// Must run after UpdateViewport, since it reads the trimmed camera pixel rect. Example:
		/// 960x640 viewport gives scale 1,1.
		/// </summary>
		private void UpdateGUI() {
			// GUILayout2 scaling
			scale.x=Mathf.RoundToInt(camera.pixelRect.width)/originalSize.x;
			scale.y=Mathf.RoundToInt(camera.pixelRect.height)/originalSize.y;
				
			if (broadcast) { // send pixelScale to all GUILayout2 objects
				// Only objects that exist at Start get the scale; ones created later keep their
				// own pixelScale.
				foreach(GUILayout2 layout in Objects.FindObjects<GUILayout2>()) {
					layout.pixelScale=scale;
				}
			}
		}
	}
