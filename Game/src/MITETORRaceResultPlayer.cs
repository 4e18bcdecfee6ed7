/*
 * Plain data classes for one player's race result. Rounds hold clippings, and clippings hold
 * per-turn items. Every constructor calls Reset, so lists start empty and the reset numbers start
 * at zero.
 */
using System;
using System.Collections.Generic;
using Impossible.Engine;
using Impossible.Engine.Json;
using UnityEngine;

public class MITETORRaceResultClippingRound{
	public List<MITETORRaceResultClipping> clippings;	
	
	public MITETORRaceResultClippingRound()
    {
        Reset ();
    }

	public void Reset()
	{
		clippings = new List<MITETORRaceResultClipping>();
	}
}

public class MITETORRaceResultClipping{
	public List<MITETORRaceResultClippingItem> items;	
	public double total;
	
	public MITETORRaceResultClipping()
    {
        Reset ();
    }

	public void Reset()
	{
		items = new List<MITETORRaceResultClippingItem>();
		total = 0;
	}
}

public class MITETORRaceResultClippingItem{
	public int turn;
	public int turnValue;

	public MITETORRaceResultClippingItem()
    {
        Reset ();
    }

	public void Reset()
	{
		turn = 0;
		turnValue = 0;
	}
}

public class MITETORRaceResultPlayer {
	public string udid;
	public string trackName;
	public string playerName;
	public double speed;
	public double angle;
	public double style;
	public double score;
	public double totalTime;
	public int completedDrifts;
	public int failedDrifts;
	/// <summary>
	/// The result view gives each clipping in these rounds its own row of labels.
	/// </summary>
	public List<MITETORRaceResultClippingRound> clipRounds;
		
	public MITETORRaceResultPlayer()
    {
        Reset ();
    }

	public void Reset() {
		// A new GUID identifies the player, except on Android or iPhone, where the device
		// identifier replaces it.
		udid = System.Guid.NewGuid().ToString();
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			udid = iPhoneSettings.uniqueIdentifier;	
		}
		
		trackName = string.Empty;
		playerName = string.Empty;
		speed = 0;
		angle = 0;
		style = 0;
		score = 0;
		totalTime = 0;
		clipRounds = new List<MITETORRaceResultClippingRound>();
	}
}
