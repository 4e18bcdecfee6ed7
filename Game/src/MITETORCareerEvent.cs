/*
 * Holds one career event: its setup fields and the result of playing it. The constructor calls
 * Reset, so each new instance gets a fresh random uuid. Reset also clears all other fields to
 * empty, zero or false.
 */
using System;

using BBAPI;


using UnityEngine;

public class MITETORCareerEvent {

	public MITETORCareerDifficulty difficulty;
	public MITETORCareerStage stage;
	
	public string uuid;
	public string code;
	public string name;
	public string sponsor;
	public string environmentName;
	public int minimumScore;
	public bool completed;
	
	public double playerScore;
	public double opponentScore;
	public double probability;
	public bool requiredWin;
	public string opponentName;
	public bool win;
	public int tries;

	public MITETORCareerEvent () {
		Reset ();
	}

	public void Reset() {
		uuid = Guid.NewGuid().ToString();
		code = String.Empty;
		name = String.Empty;
		sponsor = String.Empty;
		environmentName = String.Empty;
		minimumScore = 0;
		completed = false;

		probability = 0;
		playerScore = 0;
		opponentScore = 0;
		// After a reset, winning is required by default, unlike the other flags.
		requiredWin = true;
		opponentName = String.Empty;
		win = false;
		tries = 0;
	}

}
