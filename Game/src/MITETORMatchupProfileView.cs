/*
 * Shows a player name on a matchup profile panel. Awake finds the label and vehicle image among
 * the children and clears them, and Start then shows the current profile's username.
 */
using UnityEngine;
using Impossible.Graphics;

public class MITETORMatchupProfileView : MonoBehaviour {
	public GUIText2 playerNameLabel;
	public GUIText2 trackNameLabel;
	public GUITexture2 playerVehicleImage;
	public string profileName;
	public string trackName;
	public string previewImageFilename;
		
	void Awake()
    {
		FindObjects();
        // Reset writes to playerNameLabel, so FindObjects must run first.
        Reset();
    }
	
	void Start()
	{
		profileName = MITETORProfiles.Current.username;
		SetProfileName(profileName);
	}
	
	public void FindObjects()
	{
		// Takes the first GUIText2 among the children; trackNameLabel is not looked up here.
		playerNameLabel = gameObject.GetComponentInChildren<GUIText2>();
		playerVehicleImage  = gameObject.GetComponentInChildren<GUITexture2>();
	}
	
	public void SetVehicleName(string vehicle)
	{
	}
	
	public void SetTrackName(string track)
	{
		// Only the field is stored; no label shows the track.
		trackName = track;
	}
	
	public void SetProfileName(string playerName)
	{
		profileName = playerName;
		playerNameLabel.text = profileName;
	}
	
	public void Reset()
	{
		playerNameLabel.text = string.Empty;
		profileName = "Player ";
		trackName = "Long Beach";
	}
}
