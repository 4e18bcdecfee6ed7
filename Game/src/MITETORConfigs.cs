/*
 * Provides lazily created, process-wide single instances of MITETORConfigs and MITETORConfig
 * through double-checked locking on one shared lock object. The volatile fields make a fully built
 * object visible to threads that take the unlocked null check.
 */
using Impossible.Game.Data;
using Impossible.Game.UserData;
using Impossible.Debug;
using System;
using Impossible.Engine;
using Json = Impossible.Engine.Json.JsonMapper;

public class MITETORConfigs
{
	private static volatile MITETORConfig current;
	private static volatile MITETORConfigs instance;
	private static object syncRoot = new Object();
	
	public static MITETORConfig Current
	{
		get 
		{
			if (current == null) 
			{
				lock (syncRoot) 
				{
					if (current == null)
						current = new MITETORConfig();
				}
			}
			
			return current;
		}
	}
	
	public static MITETORConfigs Instance 
	{
		get 
		{
			if (instance == null) 
			{
				lock (syncRoot) 
				{
					if (instance == null)
						instance = new MITETORConfigs();
				}
			}
			
			return instance;
		}
	}
}

/// <summary>
/// Its constructor runs Reset, which only delegates to the base Config.
/// </summary>
public class MITETORConfig : Config
{
	public MITETORConfig()
	{
		Reset();
	}
	
	public override void Reset()
	{
		base.Reset();
	}
}
