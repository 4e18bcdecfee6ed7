using UnityEngine;
using Impossible.UI;
using Impossible.Graphics;
using Impossible.Net;
using Impossible.Engine;
using Impossible.Game;
using System.Collections.Generic;


	/// <summary>
	/// Online name entry; the name goes into the profile before moving on.
	/// </summary>
	public class NOSUIMatchmakerNameScene : NOSUIScene {
		public string username=string.Empty;
		public MITETORState currentState;
		private WebRequest request;
		public string responseMessage=string.Empty;
		
				
		//	SKINNED GUI
		public GUISkin guiSkin;
		public GUIStyle guiStyle;

		public override System.Collections.IEnumerator Start () {
			if (!string.IsNullOrEmpty(glob.state.profile.username) ) {
				username=glob.state.profile.username;
			}else {
				// Without a saved name a random default is offered, e.g. "Player 1234".
				username="Player " + Random.Range(1,50000);
			}
			responseMessage="Enter a name to play online!";
			
			// The keyboard may rotate only to landscape left.
			iPhoneKeyboard.autorotateToLandscapeLeft = true;
			iPhoneKeyboard.autorotateToLandscapeRight = false;
			iPhoneKeyboard.autorotateToPortrait = false;
			iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
			return base.Start();
		}
		
		public void SetProfileName() {
			responseMessage="Player name is " + username;
			state.profile.username=username;
			state.SaveProfile();
			AdvanceAndLoadScene(0);
		}
		
		//	IMGUI INTERFACE FOR PLAYER NAME ENTRY
		void OnGUI() {
			// setup matrix so we can work in original resolution
			// do scaled layout
			// restore matrix so subsequent GUI scripts are unaffected
	                                        
			// get layout object and save matrix
			MITETORScreenScaler scaler=Impossible.Engine.Objects.FindRequiredObject<MITETORScreenScaler>();
			
			// The GUI matrix is saved so other OnGUI scripts are not drawn at this scale.
			Matrix4x4 save=GUI.matrix;
			
			// scale GUILayout2 elements	
			GUI.matrix=scaler.GUIMatrix;
	                                        
			// setup GUI and draw elements in original resolution
			GUI.skin=guiSkin;
	                                        
	    //define the dimensions of the headerUI
			int mLeft = 50;
			int mTop = mLeft;
			int parentWidth = 400;
			int parentHeight = 210;
			
	                   //define the dimensions of the input field
			int input_w = 250;
			int input_h = 60;
			int button_w = 140;
			int button_h = 60;
			
			// Coordinates are in originalSize units; the group starts at 100,100 and is 400x210.
			GUI.BeginGroup(new Rect(mLeft*2,mTop*2,parentWidth,parentHeight));
	
			username=GUI.TextField(new Rect(0,0,input_w,input_h),username);
			int extraSpace = input_w+10;
			Rect loginRect = new Rect(extraSpace,0,button_w,button_h);
			if (GUI.Button(loginRect,"Play!",guiSkin.GetStyle("ButtonBig"))) {
				SetProfileName();
			}
			// The message row sits below the input field, at y 70.
			extraSpace = input_h + 10;
			Rect responseRect =  new Rect(0,extraSpace,parentWidth,button_h);
			
			GUI.Label(responseRect,responseMessage,guiSkin.GetStyle("Label"));
			
			GUI.EndGroup();
			
			// restore matrix
			GUI.matrix=save;
		}
	}
