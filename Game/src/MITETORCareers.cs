/*
 * Gives lazily created shared instances behind double-checked locking on one lock object. Reading
 * Current loads events whenever the current career has none. The setter replaces the career
 * without taking the lock.
 */
using System;

public class MITETORCareers {
	
	private static volatile MITETORCareer current;
	private static volatile MITETORCareers instance;
	public MITETORCareers() { }
	private static object syncRoot = new Object();

	public static MITETORCareer Current 
	{ 
		get 
		{
		if(current == null)
		{
			lock(syncRoot)
			{
				if(current == null)
				{
					current = new MITETORCareer();
				}
			}
		}

		// This check runs on every read, not only at creation, so a career emptied later is
		// reloaded.
		if (current.events.Count == 0) {
			current.LoadEvents ();
		}
		return current; 
		}
		set 
		{current = value;}
	}
	public static MITETORCareers Instance
	{
		get 
		{
			if (instance == null)
			{
				lock(syncRoot)
				{
					if (instance == null)
					{
						instance = new MITETORCareers();
					}
				}
			}
			
			return instance;
		}
	}
}
