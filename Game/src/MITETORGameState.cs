/*
 * A lazily created, process-wide singleton that holds the current game type and its state.
 * Changing the type also resets the state to not started, and both changes are logged. The Is*
 * queries compare the stored type; IsGameTypeStarted also needs the started state and a type other
 * than none.
 */
using System;

public sealed class MITETORGameState
{
	static volatile MITETORGameState instance;
	
	public MITETORGameType gameType;
	public MITETORGameTypeState gameTypeState;
	
	/// <summary>
	/// Private, so Instance is the only way to get an object.
	/// </summary>
	MITETORGameState()
    {
    }
	
	/// <summary>
	/// With only System imported, Object here is System.Object; it serves only as the lock.
	/// </summary>
	static object syncRoot = new Object();
	
	public static MITETORGameState Instance
	{
		get 
		{
			// Double-checked locking: the outer check skips the lock once the instance exists, and
			// the inner check stops two threads that both saw null from each creating one;
			// volatile makes the write visible to other threads.
			if (instance == null) 
			{
				lock (syncRoot) 
				{
					if (instance == null)
						instance = new MITETORGameState();
				}
			}

			return instance;
		}
	}
	
	public void ChangeGameType(MITETORGameType mitetorGameType)
	{
		gameType = mitetorGameType;
		// Every type change puts the state back to not started, so callers set STARTED afterwards
		// through ChangeGameTypeState.
		ChangeGameTypeState(MITETORGameTypeState.GAME_TYPE_STATE_NOT_STARTED);
		Impossible.Debug.Logs.Info("GameTypeChanged: gameType:: "+this.gameType);
	}
	
	public void ChangeGameTypeState(MITETORGameTypeState mitetorGameTypeState)
	{
		gameTypeState = mitetorGameTypeState;
		Impossible.Debug.Logs.Info("GameTypeStateChanged: gameTypeState:: "+this.gameTypeState);
	}
	
	public bool IsGameTypeMatchup()
	{
		if(gameType == MITETORGameType.GAME_TYPE_MATCHUP)
		{
			return true;
		}
		
		return false;
	}
	
	public bool IsGameTypeCareer()
	{
		if(gameType == MITETORGameType.GAME_TYPE_CAREER)
		{
			return true;
		}
		
		return false;
	}
	
	public bool IsGameTypePractice()
	{
		if(gameType == MITETORGameType.GAME_TYPE_PRACTICE)
		{
			return true;
		}
		
		return false;
	}
	
	public bool IsGameTypeNone()
	{
		if(gameType == MITETORGameType.GAME_TYPE_NONE)
		{
			return true;
		}
		
		return false;
	}
	
	public bool IsGameTypeStarted()
	{
		if(!IsGameTypeNone() && gameTypeState ==  MITETORGameTypeState.GAME_TYPE_STATE_STARTED)
		{
			return true;
		}
		
		return false;
	}
}
