using System;

/// <summary>
/// NONPCs keeps the application level
/// 'current' NONPC.
/// </summary>
public class NONPCs {
	
	
	// Application level singleton instance.
	static volatile NONPC current;
	static volatile NONPCs instance;
	
	public NONPCs()
    {
    }

	/// <summary>
	/// One lock object guards the creation of both current and instance.
	/// </summary>
	static object syncRoot = new Object();
    public static NONPC Current
	{
		get 
		{
			// Lazily creates a default NONPC on first read. There is no setter, so it stays for
			// the life of the process.
			if (current == null) 
			{
				lock (syncRoot) 
				{
					if (current == null)
						current = new NONPC();
				}
			}

			return current;
		}
	}
	
	public static NONPCs Instance
	{
		get 
		{
			if (instance == null) 
			{
				lock (syncRoot) 
				{
					if (instance == null)
						instance = new NONPCs();
				}
			}

			return instance;
		}
	}
}
