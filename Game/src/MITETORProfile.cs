/*
 * A player profile that adds promo and game-setting fields to Profile and stores typed values in
 * the inherited attributes dictionary, keyed by code. The Set* methods wrap a value in a
 * DataAttribute tagged as a game setting, statistic or achievement, then insert or overwrite it.
 * The Get* methods read it back and convert it with Convert. Reset restores the defaults,
 * including a default track and vehicle setting.
 */
using System;
using Impossible.Game.UserData;

public class MITETORProfile : Profile
{
	//// Variables
	public bool promoUnlocked;
	public string promoUnlockCode;
	public double gameSettingMusicVolume;
	public double gameSettingSoundVolume;
	public bool gameSettingRightHanded;
	
	public MITETORProfile()
    {
        Reset();
    }

	/// <summary>
	/// Resets current settings. Good for creating a
	/// new default player.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		promoUnlocked = false;
		promoUnlockCode = string.Empty;
		gameSettingMusicVolume = 5.5d;
		gameSettingSoundVolume = 5.5d;
		gameSettingRightHanded = true;
		
		// These defaults are kept in the attributes dictionary rather than in fields, and are read
		// back with GetGameSettingValue.
		SetGameSettingValue("track", "Long Beach");
		SetGameSettingValue("vehicle", "370z");
	}

	//// Attributes
	public void SetAttribute(DataAttribute attribute)
	{
		// An existing code is overwritten and a new code is added, so each code holds exactly one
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
		// A missing code yields a new DataAttribute rather than null, and it is not stored.
		DataAttribute attribute = new DataAttribute();
		
		if(CheckIfAttributeExists(code))
		{
			attribute = attributes[code];
		}
		return attribute;
	}
	
	//// Settings
	public void SetGameSettingValue(string code, object value)
	{
		DataAttribute attribute = new DataAttribute();
		attribute.attributeValue = value;
		attribute.code = code;
		attribute.displayName = code;
		// Recorded as string whatever the type of the value passed in.
		attribute.type = "string";
		attribute.objectType = "gameSetting";
		SetAttribute(attribute);
	}
	
	public string GetGameSettingValue(string code)
	{
		return Convert.ToString(GetAttribute(code).attributeValue);
	}

	//// Statistics
	public void SetStatisticValue(string code, object value)
	{
		DataAttribute attribute = new DataAttribute();
		attribute.attributeValue = value;
		attribute.code = code;
		attribute.displayName = code;
		attribute.type = "double";
		attribute.objectType = "statistic";
		SetAttribute(attribute);
	}
	
	public double GetStatisticValue(string code)
	{
		return Convert.ToDouble(GetAttribute(code).attributeValue);
	}

	//// Achievements
	public void SetAchievementValue(string code, object value)
	{
		DataAttribute attribute = new DataAttribute();
		attribute.attributeValue = value;
		attribute.code = code;
		attribute.displayName = code;
		attribute.type = "bool";
		attribute.objectType = "achievement";
		SetAttribute(attribute);
	}
	
	public bool GetAchievementValue(string code)
	{
		// Convert.ToBoolean accepts stored strings true and false and throws on other text.
		return Convert.ToBoolean(GetAttribute(code).attributeValue);
	}
}
