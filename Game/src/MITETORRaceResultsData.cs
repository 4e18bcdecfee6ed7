/*
 * Wraps a list of race-result players; Reset, also run by the constructor, replaces it with a new
 * empty list, and ToJson serialises the whole object through JsonMapper.
 */
using System.Collections.Generic;
using Object=Impossible.Engine.Object;
using Impossible.Engine;
using Impossible.Engine.Json;

public class MITETORRaceResultsData {

	public List<MITETORRaceResultPlayer> players;

	public MITETORRaceResultsData(){
		Reset();
	}

	public void Reset(){
		players = new List<MITETORRaceResultPlayer>();
	}

	public string ToJson() {
		return JsonMapper.ToJson(this);
	}
}
