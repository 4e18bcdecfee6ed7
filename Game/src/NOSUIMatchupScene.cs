/*
 * Two-player matchup lobby. When glob exists, Start starts ambience if no audio is playing, hides
 * the next button, prepares RaceSettings with a fixed track and collects the local and opponent
 * profile views, in that order. Each frame, Update copies the matchmaking status to its label,
 * shows the opponent view only when the player list is full, and names that view after the second
 * player. The first frame the list reaches MAX_CONNECTIONS, Update sets up the competitor settings
 * once and starts WaitForLaunch, which pauses network messages and then advances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Impossible.UI;
using Impossible.Graphics;
using Impossible.Engine;
using Impossible.Game;
using Impossible.Net;
using Impossible.Math;
using Impossible.Simulation;
using Impossible.Game.Racing;


	public class NOSUIMatchupScene : NOSUIScene {
		// game objects
		
		private List<MITETORMatchupProfileView> matchupProfileViews;
		
		private GameObject nextButtonGameObject;
		private GameObject matchupStatusGameObject;
		
		private GUIText2 matchupStatusText;
		
		public string trackName;
		
		/// <summary>
		/// Ensures the full-lobby branch in Update runs only once per scene.
		/// </summary>
		private bool levelChangeStarted;
		
		public List<TrackInfo> trackInfoList;
		public List<VehicleInfo> vehicleInfoList;
		
		public override void Awake() {
			base.Awake();
			trackInfoList=Tracks.GetInfoList();
			vehicleInfoList = Vehicles.GetInfoList();
			levelChangeStarted=false;	
			Impossible.Debug.Logs.Info("Matchmaker Scene - Awake:");
		}
		
		public override IEnumerator Start () {
			levelChangeStarted=false;
			
			if (glob!=null) {
				Impossible.Debug.Logs.Info("Matchmaker Scene - Start");
				FindOrCreateMatchupGameObject();
				Impossible.Debug.Logs.Info("Matchmaker Scene - FindOrCreateMatchupGameObject: completed");
				//load up Main Music
				if (!glob.sounds.isAudioPlaying) {
					glob.sounds.StartAmbience();
				}
				//find objects in scene and load them into objects
				
				nextButtonGameObject = GameObject.Find("Next Button");
				if (nextButtonGameObject!=null) {
					nextButtonGameObject.renderer.enabled=false;
				}
				Impossible.Debug.Logs.Info("Matchmaker Scene - nextButtonGameObject: completed");
				
				// Reuses a RaceSettings already loaded, or else creates one kept across loads so
				// the race scene receives the track.
				RaceSettings settings=UnityEngine.Object.FindObjectOfType(typeof(RaceSettings)) as RaceSettings;
				
				if (settings==null) {
					settings=ScriptableObject.CreateInstance(typeof(RaceSettings)) as RaceSettings;
					DontDestroyOnLoad(settings);
				}
				
				settings.trackSettings=ScriptableObject.CreateInstance<TrackSettings>();
				// This local hides the trackName field, so the field is left unchanged; every
				// match set up here uses this track.
				string trackName="Long Beach";
				settings.trackSettings.environmentName=trackName;
				Impossible.Debug.Logs.Info("Matchmaker Scene - raceSettings: completed");
				
				matchupStatusGameObject = GameObject.Find("/Match/Matchup Status");			
				matchupStatusText=matchupStatusGameObject.GetComponent<GUIText2>();
				
				matchupProfileViews = new List<MITETORMatchupProfileView>();
				
				GameObject localPlayerView = GameObject.Find("/Match/Player1/Matchup Profile View");
				GameObject opponentPlayerView = GameObject.Find("/Match/Player2/Matchup Profile View");
				Impossible.Debug.Logs.Info("Matchmaker Scene - views: completed");
				// Runs right after the list is created empty, so at this point its Count check
				// fails and it does nothing.
				UpdateSession();
				Impossible.Debug.Logs.Info("Matchmaker Scene - UpdateSession: completed");
				if (localPlayerView!=null) {
					MITETORMatchupProfileView profileView = localPlayerView.GetComponent<MITETORMatchupProfileView>();
					if (profileView!=null && glob.state != null) {
						matchupGame.currentPlayerName = glob.state.profile.username;
						profileView.SetProfileName(matchupGame.currentPlayerName);
						profileView.SetTrackName(trackName);
						matchupProfileViews.Add(profileView);
						Impossible.Debug.Logs.Info("Matchmaker Scene - profileView: completed");
					}
				}
				
				// The local view is added first and the opponent second, so indexes 0 and 1 match
				// LoadLocalPlayer and LoadOpponentPlayer; if the local view is missing, the
				// opponent ends up at index 0.
				if (opponentPlayerView!=null) {
					MITETORMatchupProfileView profileView = opponentPlayerView.GetComponent<MITETORMatchupProfileView>();
					if (profileView!=null ) {
						profileView.playerNameLabel.text="Opponent...";
						matchupProfileViews.Add(profileView);
						Impossible.Debug.Logs.Info("Matchmaker Scene - opponentPlayerView: completed");
					}
				}
				
			}
			
			yield return StartCoroutine(base.Start());
		}
		
		public void LoadLocalPlayer() {
			SetPlayerMatchView(0,true);
		}
		
		public void LoadOpponentPlayer() {
			SetPlayerMatchView(1,true);
		}

		public void SetPlayerMatchView(int playerIndex, bool visible) {
			// A view missing from the list is skipped.
			if (matchupProfileViews!=null && playerIndex < matchupProfileViews.Count && matchupProfileViews[playerIndex] != null){
				matchupProfileViews[playerIndex].gameObject.SetActiveRecursively(visible);
			}
		}
		
		public void UpdateSession() {
			if (matchupProfileViews!=null && matchupProfileViews.Count > 1){
				MITETORMatchupProfileView profileView=matchupProfileViews[1];
				if (profileView!=null) {
					// Player index 1 is taken as the opponent; with one player or none, the view
					// keeps its "Opponent..." text.
					if (matchupGame.GetPlayerList().Count > 1) {
						NetworkPlayerInfo matchupPlayer = matchupGame.GetPlayerList()[1];
						if (matchupPlayer!=null) {
							profileView.playerNameLabel.text = matchupPlayer.name;
							profileView.gameObject.SetActiveRecursively(true);
						}
					}
				}
			}
		}
		
		public void Update() {
			if (matchupGame!=null) {
				
				if (matchupStatusText!=null) {
					matchupStatusText.text=matchupGame.matchmakingStatus;
				}
				// Below capacity the opponent view is hidden every frame; at or above capacity it
				// is shown.
				if (matchupGame.GetPlayerList().Count < matchupGame.MAX_CONNECTIONS) {
					SetPlayerMatchView(1,false);
				}else {
					SetPlayerMatchView(1,true);
				}
				
				// The check uses equality, so the launch starts only when the count equals
				// MAX_CONNECTIONS exactly.
				if (!levelChangeStarted && matchupGame.GetPlayerList().Count == matchupGame.MAX_CONNECTIONS) {
					
					matchupGame.matchmakingStatus="Match ready!";
					
					levelChangeStarted=true;
					
					// On a client the two slots are swapped: slot 0 takes the network competitor
					// and slot 1 the human one; humanSettings is read before slot 0 is overwritten
					// so it survives the swap.
					if (Network.isClient) {
						HumanCompetitorSettings humanSettings = raceSettings.GetHumanCompetitorSettings();
						raceSettings.competitorSettings[0]=raceSettings.GetNetworkCompetitorSettings();
						raceSettings.competitorSettings[1]=humanSettings;
					}

					// The network competitor takes the human's vehicle, paint scheme and sound
					// scheme names, so both competitors share them.
					raceSettings.GetNetworkCompetitorSettings().vehicleName=raceSettings.GetHumanCompetitorSettings().vehicleName;
					raceSettings.GetNetworkCompetitorSettings().vehiclePaintSchemeName=raceSettings.GetHumanCompetitorSettings().vehiclePaintSchemeName;
					raceSettings.GetNetworkCompetitorSettings().vehicleSoundSchemeName=raceSettings.GetHumanCompetitorSettings().vehicleSoundSchemeName;
					StartCoroutine(WaitForLaunch());	
				}
				UpdateSession();
			}	
		}
			
		IEnumerator WaitForLaunch() {
			// The "Match ready!" status stays up for five seconds before it changes and the scene
			// loads.
			yield return new WaitForSeconds(5);
			matchupGame.matchmakingStatus="Match starting...";
			// The opponent's car may come before the race level is here: the network messages wait
			// until the race starts.
			Network.isMessageQueueRunning=false;
			AdvanceAndLoadScene(0);
		}
	}
