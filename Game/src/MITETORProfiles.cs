/*
 * Holds a process-wide current MITETORProfile, created with default values on first read and
 * replaceable through the setter.
 */
using System;

/// <summary>
/// MITETORProfiles keeps the application level
/// 'current' profile.
/// </summary>
public class MITETORProfiles {
	
	
	// Application level singleton instance.
	static volatile MITETORProfile current;
	static volatile MITETORProfiles instance;
	
	public MITETORProfiles()
    {
    }

	/// <summary>
	/// One lock guards both lazily created fields.
	/// </summary>
	static object syncRoot = new Object();
    public static MITETORProfile Current
	{
		get 
		{
			// Double-checked locking creates the profile once; setting Current to null makes the
			// next read create a fresh default profile.
			if (current == null) 
			{
				lock (syncRoot) 
				{
					if (current == null)
						current = new MITETORProfile();
				}
			}

			return current;
		}
		set
		{
			current = value;
		}
	}
	
	public static MITETORProfiles Instance
	{
		get 
		{
			if (instance == null) 
			{
				lock (syncRoot) 
				{
					if (instance == null)
						instance = new MITETORProfiles();
				}
			}

			return instance;
		}
	}
}
