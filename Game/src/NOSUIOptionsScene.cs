/*
 * Options screen that draws music and effects sliders and two handedness toggles in immediate-mode
 * GUI at the scaler's original resolution. After the base scene starts, Start loads the three
 * values from the profile. OnGUI adds up elapsed time and, every saveInterval seconds, compares
 * the values against copies taken at the last check; if any has changed, it writes them to the
 * profile and applies the music volume.
 */
using System.Collections;
using Impossible.Engine;
using Impossible.Game;



	public class NOSUIOptionsScene : NOSUIScene {

		public UnityEngine.GUISkin guiSkin;
		public UnityEngine.GUIStyle guiStyle;

		/// <summary>
		/// Seconds added up in OnGUI since the last check; OnGUI can run several times per frame,
		/// and each call adds deltaTime.
		/// </summary>
		private float currentTimeBlock=0;
		private double musicSliderValue = 0.5;
		private double effectsSliderValue = 0.5;
		private bool useRightHandedControls = true;
		
		/// <summary>
		/// Copies from the previous check. They start at the defaults, not the loaded profile
		/// values, so if the profile differs the first check saves once.
		/// </summary>
		private double lastMusicSliderValue = 0.5;
		private double lastEffectsSliderValue = 0.5;
		private bool lastUseRightHandedControls = true;
		private float saveInterval = 3;
		
		public override IEnumerator Start () {
			yield return StartCoroutine(base.Start());
			musicSliderValue = state.profile.gameSettingMusicVolume;
			effectsSliderValue = state.profile.gameSettingSoundVolume;
			useRightHandedControls = state.profile.gameSettingRightHanded;
		}

		private void SaveSettings(){
			glob.sounds.SetAmbienceVolume(musicSliderValue);
			state.profile.gameSettingMusicVolume=musicSliderValue;
			state.profile.gameSettingSoundVolume=effectsSliderValue;
			state.profile.gameSettingRightHanded=useRightHandedControls;
			state.SaveProfile();
		}

		private void CheckIfSaveNeeded(){
			bool saveNeeded = false;
			if (lastMusicSliderValue != musicSliderValue){
				saveNeeded = true;
			}			
			
			if (lastEffectsSliderValue != effectsSliderValue){
				saveNeeded = true;
			}			
			
			if (lastUseRightHandedControls != useRightHandedControls){
				saveNeeded = true;
			}
			
			if (saveNeeded){
				SaveSettings();
				Impossible.Debug.Logs.Info("SAVING OPTIONS...");
			}
			
			lastMusicSliderValue = musicSliderValue;
			lastEffectsSliderValue = effectsSliderValue;
			lastUseRightHandedControls = useRightHandedControls;
		}

		private void OnGUI() {
	
			MITETORScreenScaler scaler=Impossible.Engine.Objects.FindRequiredObject<MITETORScreenScaler>();
	
			UnityEngine.Vector2 originalSize = scaler.originalSize;
	
			UnityEngine.Matrix4x4 save=UnityEngine.GUI.matrix;
	
			// scale GUILayout2 elements	
			UnityEngine.GUI.matrix=scaler.GUIMatrix;
			// setup GUI and draw elements in original resolution
			UnityEngine.GUI.skin=guiSkin;
			
	//		define the dimensions of the headerUI
			int mLeft = 50;
			int mTop =mLeft;
			// The group fills the original area minus a 50-unit margin on each side; with the
			// default 960x640 that is 860x540.
			int parentWidth = (int)(originalSize.x-(mLeft*2));
			int parentHeight = (int)(originalSize.y-(mTop*2));
			int lastY = 25;
			
			UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(mLeft,mTop,parentWidth,parentHeight));
			
			lastY = lastY + 80;
			
	//		do music and effect sliders
			
	        musicSliderValue = BlackishGUI.HorizontalSliderWithLabel(new UnityEngine.Rect(0,lastY,parentWidth,40),(float)(originalSize.y/2.5), (float)musicSliderValue, 0f, 1f, "Music Volume", guiSkin.GetStyle("horizontalslider"),guiSkin.GetStyle("horizontalsliderthumb"),guiSkin.GetStyle("SliderLabel"),1f);
	
	        lastY = lastY + 80;
		
	        effectsSliderValue = BlackishGUI.HorizontalSliderWithLabel(new UnityEngine.Rect(0,lastY,parentWidth,40),(float)(originalSize.y/2.5), (float)effectsSliderValue, 0f, 1f, "Effects Volume", guiSkin.GetStyle("horizontalslider"),guiSkin.GetStyle("horizontalsliderthumb"),guiSkin.GetStyle("SliderLabel"),1f);
	
			//handedness toggles
	        lastY = lastY + 80;
			
			// Each toggle row is split at the middle: labels start at 0 and at half-width, and
			// each toggle a third of the width past its label. At 960 wide, the labels start at 0
			// and 480, and the toggles at 320 and 800, each 160 wide.
			float toggleX = (originalSize.x/3f);
			int labelHeight = 60;
			
			UnityEngine.Rect toggleRect = new UnityEngine.Rect(toggleX,lastY+5,(originalSize.x/2f - toggleX),40);

			UnityEngine.GUI.Label(new UnityEngine.Rect(0,lastY,toggleX,labelHeight),"Use Left-Handed Controls",guiSkin.GetStyle("SliderLabel"));
			// Both toggles drive one bool. The left toggle shows its inverse, so ticking either
			// one sets the handedness, and the other flips to match on the next draw.
			useRightHandedControls = !UnityEngine.GUI.Toggle(toggleRect,!useRightHandedControls, string.Empty, guiSkin.GetStyle("Toggle"));

			toggleRect = new UnityEngine.Rect(originalSize.x/2f + toggleX,lastY+5,(originalSize.x/2f - toggleX),40);
			UnityEngine.GUI.Label(new UnityEngine.Rect(originalSize.x/2f,lastY,toggleX,labelHeight),"Use Right-Handed Controls",guiSkin.GetStyle("SliderLabel"));
			useRightHandedControls = UnityEngine.GUI.Toggle(toggleRect,useRightHandedControls, string.Empty, guiSkin.GetStyle("Toggle"));
	
			UnityEngine.GUI.EndGroup();
			
			currentTimeBlock += UnityEngine.Time.deltaTime;
			if (currentTimeBlock > saveInterval){
				currentTimeBlock=0;
				CheckIfSaveNeeded();
			}
			// restore matrix
			UnityEngine.GUI.matrix=save;
	}
	}
