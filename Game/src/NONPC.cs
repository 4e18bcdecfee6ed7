/*
 * Stores one computer opponent: difficulty, win and loss counts and a win probability as fields,
 * plus string values in the inherited attributes dictionary. Reset restores the defaults and seeds
 * name, track, vehicle and player-name attributes. The attribute helpers add or overwrite by code,
 * and GetNPCValue returns a stored value converted to a string.
 */
using System;
using Impossible.Game.UserData;

/// <summary>
/// A NONPC holds the data of a single
/// computer-controlled opponent.
/// </summary>
public class NONPC : NPCData {
	
	//// Variables
	public NONPCDifficulty difficulty;
	public string playerName;
	public string vehicleName;
	public string country;
	public int wins;
	public int losses;
	public double probablityOfWin;
	
	public NONPC()
    {
        Reset();
    }

	/// <summary>
	/// Resets current settings. Good for creating a
	/// new default NONPC profile.
	/// </summary>
	public override void Reset()
	{		
		base.Reset();
		
		difficulty = NONPCDifficulty.EASY;
		wins = 0;
		losses = 0;
		// The win probability starts at even odds.
		probablityOfWin = 0.5d;
		
		SetNPCValue("name", "Start");
		SetNPCValue("track", "Long Beach");
		SetNPCValue("vehicle", "370z");
		// Reset does not assign the playerName and vehicleName fields; these defaults go into
		// attributes only.
		SetNPCValue("playerName", "Drifter");
	}
	
	//// Attributes
	public void SetAttribute(DataAttribute attribute)
	{
		// Overwrites an existing code and adds a new one, so each code holds exactly one
		// attribute.
		if(CheckIfAttributeExists(attribute.code))
		{
			attributes[attribute.code] = attribute;
		}
		else
		{
			attributes.Add(attribute.code, attribute);
		}
	}
	
	public bool CheckIfAttributeExists(string code)
	{
		if(attributes.ContainsKey(code))
		{
			return true;
		}
		
		return false;
	}
	
	public DataAttribute GetAttribute(string code)
	{
		// A missing code yields a new, unstored DataAttribute rather than null.
		DataAttribute attribute = new DataAttribute();
		
		if(CheckIfAttributeExists(code))
		{
			attribute = attributes[code];
		}
		return attribute;
	}
	
	public void SetNPCValue(string code, object value)
	{
		DataAttribute attribute = new DataAttribute();
		attribute.attributeValue = value;
		attribute.code = code;
		attribute.displayName = code;
		// Every NPC value is tagged string, whatever type is passed in.
		attribute.type = "string";
		attribute.objectType = "npc";
		SetAttribute(attribute);
	}
	
	public string GetNPCValue(string code)
	{
		return Convert.ToString(GetAttribute(code).attributeValue);
	}
}
