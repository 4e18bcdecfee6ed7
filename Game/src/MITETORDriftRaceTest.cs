/*
 * Builds a two-competitor race configuration in Awake: the track is named by an inspector field,
 * the human competitor takes its name, vehicle, paint and sound from inspector fields, and the
 * network competitor has fixed values. The resulting RaceSettings is kept in a private field.
 */
using Impossible.Game.Racing;
using UnityEngine;

public class MITETORDriftRaceTest : MonoBehaviour {

public string trackName = "Long Beach";
public string humanName = "Player 1";
public string humanVehicle = "370z";
public string humanPaintScheme = "Forsberg";
public string humanSoundScheme = "370z";
	
	RaceSettings raceSettings;
	
void Awake()
	{
		raceSettings = ScriptableObject.CreateInstance<RaceSettings>();
		raceSettings.trackSettings = ScriptableObject.CreateInstance<TrackSettings>();
		raceSettings.trackSettings.environmentName = trackName;
		
		// Slot 0 holds the human and slot 1 the network competitor, so the array has no room for a
		// third competitor.
		raceSettings.competitorSettings = new CompetitorSettings[2];
		
		raceSettings.competitorSettings[0] = CreateHumanCompetitorSettings();
		raceSettings.competitorSettings[1] = CreateNetworkCompetitorSettings();
	}
	
	CompetitorSettings CreateHumanCompetitorSettings()
	{
		HumanCompetitorSettings humanCompetitor = ScriptableObject.CreateInstance<HumanCompetitorSettings>();
		humanCompetitor.name = humanName;
		// The control setup is always Racing; no inspector field changes it.
		humanCompetitor.controlSetup = HumanCompetitorSettings.ControlSetup.Racing;
		humanCompetitor.vehicleName = humanVehicle;
		humanCompetitor.vehiclePaintSchemeName = humanPaintScheme;
		humanCompetitor.vehicleSoundSchemeName = humanSoundScheme;
		return humanCompetitor;
	}
	
	CompetitorSettings CreateNetworkCompetitorSettings()
	{
		// Unlike the human, every value here is fixed in code, so the opponent always shows the
		// same name, vehicle, paint and sound.
		NetworkCompetitorSettings networkCompetitor = ScriptableObject.CreateInstance<NetworkCompetitorSettings>();
		networkCompetitor.name = "Network Player";
		networkCompetitor.vehicleName = "370z";
		networkCompetitor.vehiclePaintSchemeName = "Orange Zebra";
		networkCompetitor.vehicleSoundSchemeName = "370z";
		return networkCompetitor;
	}
	
	CompetitorSettings CreateAICompetitorSettings()
	{
		return null;
	}
}
