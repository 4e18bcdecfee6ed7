/*
 * Career event selection screen. Start reads the current career difficulty, fills careerEvents for
 * it and points the carousel at the current event; once the base scene has started, it fills the
 * labels, but only when glob exists. Each frame, Update makes the carousel's item the career's
 * current event, saves the career and refreshes the labels, so scrolling alone changes and stores
 * the selection. MakeSelection writes the chosen event's environment into a RaceSettings object
 * that survives scene loads, and it advances only when the event's stage can be played.
 * LoadSelections adds carousel entries in careerEvents order, so carousel indexes match list
 * indexes.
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


public class NOSUICareerEventSelectScene : NOSUISelectScene {	
	// game objects
	public List<TrackInfo> trackInfoList;
	
	/// <summary>
	/// Events for the difficulty that was in effect when Start ran; carousel indexes point into
	/// this list.
	/// </summary>
	private List<MITETORCareerEvent> careerEvents;
	private MITETORCareerDifficulty careerDifficulty;

	private GameObject environmentObject;
	private GameObject completeStatusObject;
	private GameObject nameObject;
	private GameObject resultObject;
	private GameObject statusObject;

	public GUIText2 environmentLabel;
	public GUIText2 completeStatusLabel;
	public GUIText2 nameLabel;
	public GUIText2 resultLabel;
	public GUIText2 statusLabel;

	public bool ready;
	
	public override void Awake() {
		ready=false;
		base.Awake();	
	}
	
	public override IEnumerator Start () {
		trackInfoList=Tracks.GetInfoList();
		careerDifficulty = MITETORCareers.Current.currentDifficulty;
		careerEvents = MITETORCareers.Current.GetEventsByDifficulty(careerDifficulty);
		// Opens the carousel on the index the career reports for its current event at this
		// difficulty.
		carousel.SelectedItemIndex=MITETORCareers.Current.GetEventIndexByDifficulty(careerDifficulty);
		yield return StartCoroutine(base.Start());
		// When glob is null, LoadData is skipped and ready stays false, so the labels keep their
		// scene values.
		if (glob!=null) {
			LoadData();
			ready=true;
		}
	}
	
	public void FindObjects()
	{
		environmentObject = GameObject.Find("/CareerEvent/Environment");
		if (environmentObject!=null) {
			environmentLabel=environmentObject.GetComponent<GUIText2>();
		}
				
		completeStatusObject = GameObject.Find("/CareerEvent/CompleteStatus");			
		if (completeStatusObject!=null) {
			completeStatusLabel=completeStatusObject.GetComponent<GUIText2>();
		}
						
		nameObject = GameObject.Find("/CareerEvent/Name");
		if (nameObject!=null) {
			nameLabel=nameObject.GetComponent<GUIText2>();
		}
		
		resultObject = GameObject.Find("/CareerEvent/Result");
		if (resultObject!=null) {
			resultLabel=resultObject.GetComponent<GUIText2>();
		}
		
		statusObject = GameObject.Find("/CareerEvent/Status");
		if (statusObject!=null) {
			statusLabel=statusObject.GetComponent<GUIText2>();
		}
	}
	
	/// <summary>
	/// Reads the career's current event, not the carousel item, so callers must set the current
	/// event first.
	/// </summary>
	public void LoadData()
	{
		MITETORCareerEvent careerEvent = MITETORCareers.Current.GetCurrentEvent();
		environmentLabel.text = careerEvent.environmentName;
		nameLabel.text = careerEvent.name;
		string completeStatusText;
		
		// A locked stage takes precedence over completion, and completion over failed tries; with
		// zero tries on an unlocked, incomplete event the label stays "Not started".
		completeStatusText = "Not started";
		if (!MITETORCareers.Current.CheckIfCanPlayStage(careerDifficulty, careerEvent.stage)){
			completeStatusText = "QUALIFY NEEDED";
		}else if (MITETORCareers.Current.CheckIfEventCompletedRequired(careerEvent.code)) {
			completeStatusText = "Passed (" + careerEvent.playerScore + ") points";
			Impossible.Debug.Logs.Info("Career Event Scene completed required:" + completeStatusText);
		}else if (careerEvent.tries > 0) {
			completeStatusText = "Failed, try again";
		}
		completeStatusLabel.text = completeStatusText;
		
	}

	/// <summary>
	/// careerEvent is read before the current event is set to careerEvents[index], so the stage
	/// check below uses the event that was current on entry; Update normally keeps that in step
	/// with the carousel.
	/// </summary>
	public override void MakeSelection(int index) {
		LoadData();
		MITETORCareerEvent careerEvent = MITETORCareers.Current.GetCurrentEvent();
		
		RaceSettings raceSettings=UnityEngine.Object.FindObjectOfType(typeof(RaceSettings)) as RaceSettings;
		
		// Reuses an existing RaceSettings, or else creates one marked DontDestroyOnLoad so the
		// next scene can find it.
		if (raceSettings==null) {
			raceSettings = ScriptableObject.CreateInstance(typeof(RaceSettings)) as RaceSettings;
			DontDestroyOnLoad(raceSettings);
		}
		
		raceSettings.trackSettings=ScriptableObject.CreateInstance<TrackSettings>();
		
		raceSettings.trackSettings.environmentName=careerEvents[index].environmentName;
		
//	FORCE THE SELECTION OF THE NEW CAREER EVENT
		MITETORCareers.Current.SetCurrentEvent(careerEvents[index].code);
		glob.state.SaveCareer();

		if (MITETORCareers.Current.CheckIfCanPlayStage(careerDifficulty, careerEvent.stage)){
			AdvanceAndLoadScene(0);
		}
	}
	
	/// <summary>
	/// Runs every frame while glob exists and sets, saves and relabels the event even when the
	/// selection has not changed; the bounds check skips an index of -1 or one past the list.
	/// </summary>
	public virtual void Update() {
		if (glob!=null) {
			int selectedIndex = carousel.SelectedItemIndex;
			if (selectedIndex > -1 && selectedIndex < careerEvents.Count) {
				MITETORCareerEvent careerEvent = careerEvents[selectedIndex];
				if (careerEvent != null) {
					string code = careerEvent.code;
					MITETORCareers.Current.SetCurrentEvent(code);	
					glob.state.SaveCareer();
					LoadData();
					UnityEngine.Debug.Log(selectedIndex.ToString());
				}
			}
		}
	}
	
	/// <summary>
	/// Both textures of each event's track are awaited before its billboards are made, keeping
	/// entries in list order.
	/// </summary>
	public override IEnumerator LoadSelections () {
		foreach (MITETORCareerEvent careerEvent in careerEvents) {
			TrackInfo trackInfo=Tracks.GetByName(careerEvent.environmentName);
			
			Textures.LoadRequest titleLoadReq=Textures.Load(trackInfo.titleImageFilename);
			Textures.LoadRequest previewLoadReq=Textures.Load(trackInfo.previewImageFilename);
			
			yield return titleLoadReq.Wait();
			yield return previewLoadReq.Wait();
			
			Transform billboardTransform=GraphicBillboards.Create(titleLoadReq.Texture,carouselShader,carouselGraphicScale).transform;
			
			AddSelection(billboardTransform,GraphicBillboards.Create(previewLoadReq.Texture,carouselShader,carouselGraphicScale));	
		}
	}
	
}
