/*
 * A persistent scene object that publishes a static Instance and gives other code the race
 * settings, UI flow, game state, sounds and matchup networking. Awake keeps one copy, gathers the
 * singletons and the Sounds object, and survives scene loads; Start makes fresh race settings,
 * starts ambience and, on iPhone, reads the location once. Every frame it checks any matchup: an
 * unfilled matchup reports a disconnect, and the matchup is torn down once the UI flow leaves the
 * matchmaker and race screens. The other methods read and write player attributes through the
 * matchup and parse race results from JSON.
 */
using System.Collections;
using Impossible.Audio;
using Impossible.Game.Racing;
using Impossible.UI;
using Impossible.Net;
using UnityEngine;
using Impossible.Engine;
using Impossible.Engine.Net;
using Impossible.Engine.Json;

public class MITETORGlobal : MonoBehaviour {
public RaceSettings raceSettings;
public Flow uiFlow;
public static MITETORGlobal Instance;
public MITETORState state;
public MITETORGameState gameState;
public Sounds sounds;

public SocialNetworks socialNetworks;

public void Awake () {
	
	// A second copy destroys only this component, not its GameObject, and returns before Instance
	// or DontDestroyOnLoad are touched.
	if (Instance != null && this != Instance) 
	{
        Destroy(this);
        return;
    }
	
	Instance = this;
	gameState = MITETORGameState.Instance;
	
	// A failure in MITETORState is logged and skipped, so state may stay null afterwards.
	try
	{
		state = MITETORState.Instance;
	}
	catch(System.Exception e)
	{
		Impossible.Debug.Logs.Warn("MITETORState could not be initialized..."+e.Message+e.StackTrace);
	}
		// This runs even when MITETORState failed above.
		socialNetworks = gameObject.AddComponent<SocialNetworks>();
	
	// Requires a GameObject named Sounds that carries a Sounds component; if Find returns null,
	// this line throws.
	sounds = (GameObject.Find("Sounds").GetComponent("Sounds")) as Sounds;
	
	// Keeps this GameObject, and the SocialNetworks component added to it, alive across scene
	// loads.
	DontDestroyOnLoad(this.gameObject);
	
}

public void Start () {
	
	// Replaces any RaceSettings assigned in the inspector with a new empty instance.
	raceSettings = ScriptableObject.CreateInstance<RaceSettings>();
	
	sounds.StartAmbience();
	StartCoroutine(InitGeolocation());
}

public IEnumerator InitGeolocation()
{
	// Only iPhone polls the location; on other platforms the coroutine ends at once.
	if(Application.platform == RuntimePlatform.IPhonePlayer)
	{
	    bool currentlyPollingLocation = true;
		iPhoneSettings.StartLocationServiceUpdates();	

		// Waits at most 20 one-second steps while the service is still initializing.
		int maxWait = 20;
		while (iPhoneSettings.locationServiceStatus == LocationServiceStatus.Initializing && maxWait > 0) {
			yield return new WaitForSeconds(1);
			maxWait--;
		}
		
		// maxWait is 0 only after all 20 waits have run, which is reported as a timeout.
		if (maxWait < 1) {
			print ("Timed out");
			currentlyPollingLocation = false;
		}
		
		if (iPhoneSettings.locationServiceStatus == LocationServiceStatus.Failed) {
			print("User denied access to device location");
			currentlyPollingLocation = false;
		} 
		else 
		if(currentlyPollingLocation)
		{
			print("Location: " + 
	        iPhoneInput.lastLocation.latitude + " " + 
	       		  iPhoneInput.lastLocation.longitude + " " + 
	        iPhoneInput.lastLocation.altitude + " " + 
	       		  iPhoneInput.lastLocation.horizontalAccuracy + " " + 
	        iPhoneInput.lastLocation.timestamp)	;
				
				if(iPhoneInput.lastLocation.latitude != 0)
					currentlyPollingLocation = false;
		}
		
		// Updates stop after this single check, whatever the outcome.
		iPhoneSettings.StopLocationServiceUpdates();

	}
}
	
public void Update () {
	CheckMatchupState();
}

public void CheckMatchupState () {
	MatchupGame matchupGame = GetMatchupGame();
	
	if(matchupGame != null)
	{	
		// An unfilled matchup reports a disconnect to the race and then still goes on to the
		// screen check below.
		if(!matchupGame.IsMatchupFilled)
		{
			OnDisconnectedMatch();
		}
		// The matchup is kept while the current UI node name contains Matchmaker, or contains Race
		// but not UI - Race Mode Select; on any other node it is force-disconnected and its
		// container's GameObject destroyed.
		if(uiFlow.CurrentNode.name.IndexOf("Matchmaker") > -1 ||
			(uiFlow.CurrentNode.name.IndexOf("Race") > -1 && 
			uiFlow.CurrentNode.name.IndexOf("UI - Race Mode Select") == -1)){
			
		}
		else
		{
			matchupGame.ForceDisconnect();

			Object.Destroy(GetMatchupContainer().gameObject);
		}
	}
}

public void OnDisconnectedMatch()
{
	// Has no effect unless a GameObject named "Race" exists; that object must carry MITETORDriftRace.
	GameObject raceObject = GameObject.Find("Race");
	if(raceObject != null)
	{
		MITETORDriftRace race = raceObject.GetComponent<MITETORDriftRace>();
		race.OnDisconnectedMatch();
	}
}

public MatchupContainer GetMatchupContainer()
{
	MatchupContainer matchupContainer = Objects.FindObject<MatchupContainer>();
	
	if(matchupContainer != null)
	{
		return matchupContainer;
		
	}
	
	return null;
}

public MatchupGame GetMatchupGame()
{
	MatchupContainer matchupContainer = GetMatchupContainer();
	if(matchupContainer != null)
	{
		// When the container has no game component, the result is null, and callers treat that the
		// same as having no container.
		MatchupGame matchupGame = matchupContainer.matchupGameComponent;
		if(matchupGame != null)
			return matchupGame;
	}
	return null;
}

public void SetPlayerAttributeString(string key, string keyValue)
{
	MatchupGame matchupGame = GetMatchupGame();
	if(matchupGame != null)
	{
		// Writes under the local network player's identity; without a matchup the value is
		// dropped.
		matchupGame.UpdatePlayerAttributeValue(UnityEngine.Network.player, key, keyValue);
	}
}

public string GetLocalPlayerAttributeString(string key)
{
	MatchupGame matchupGame = GetMatchupGame();
	if(matchupGame != null)
	{
		return matchupGame.GetLocalPlayerAttributeString(key);
	}
	
	// An empty string stands for no matchup, and the result-data readers below treat it as no
	// data.
	return "";
}

public string GetOpponentPlayerAttributeString(string key)
{
	MatchupGame matchupGame = GetMatchupGame();
	if(matchupGame != null)
	{
		return matchupGame.GetOpponentPlayerAttributeString(key);
	}
	
	return "";
}

public MITETORRaceResultsData GetOpponentPlayerResultData(string key)
{
	MITETORRaceResultsData data = new MITETORRaceResultsData();
	string json = GetOpponentPlayerAttributeString(key);
	// Null or empty JSON returns the default-constructed data; otherwise JsonMapper builds the
	// object from the string.
	if(json != null && json != "" && json != string.Empty)
	{
		data = JsonMapper.ToObject<MITETORRaceResultsData>(json);
	}
	return data;
}

public MITETORRaceResultsData GetLocalPlayerResultData(string key)
{
	MITETORRaceResultsData data = new MITETORRaceResultsData();
	string json = GetLocalPlayerAttributeString(key);
	if(json != null && json != "" && json != string.Empty)
	{
		data = JsonMapper.ToObject<MITETORRaceResultsData>(json);
	}
	return data;
}
}
