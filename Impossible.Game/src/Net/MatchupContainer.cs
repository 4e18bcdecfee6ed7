using Impossible.Net;
using UnityEngine;

/// <summary>
/// The object that carries a matchup from the matchmaker through the race to its results: kept
/// through level loads, with its MatchupGame made as soon as it is added.
/// </summary>
public class MatchupContainer : MonoBehaviour
{

	public MatchupGame matchupGameComponent;

	public void Awake()
	{
		DontDestroyOnLoad(gameObject);
		matchupGameComponent = gameObject.AddComponent<MatchupGame>();
	}

	/// <summary>
	/// Leaves the matchup and removes the container with its game.
	/// </summary>
	public void DestroyMatchup()
	{
		if (matchupGameComponent != null)
		{
			matchupGameComponent.ForceDisconnect();
		}
		Destroy(gameObject);
	}

}
