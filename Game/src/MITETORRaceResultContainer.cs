/*
 * A holder for drift race results, lap details, the track name and a networked flag that lives
 * across scene loads.
 */
using System.Collections.Generic;
using Impossible.Game.Racing;
using UnityEngine;

public class MITETORRaceResultContainer : MonoBehaviour {
	public List<MITETORDriftRace.Results> results;
	public List<Race.LapDetails> lapDetails;
	public string trackName;
	public bool networked;
	
	void Start(){
		// Start resets networked to false, overriding any inspector value.
		networked = false;
		DontDestroyOnLoad(gameObject.transform);
	}
	
	public void ClearResults()
	{
		results = new List<MITETORDriftRace.Results>();
	}
}
