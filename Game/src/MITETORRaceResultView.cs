/*
 * Fills a results panel of GUIText2 labels from a whole drift race result, a single lap, or stored
 * player result data. Each loader first calls Reset, then writes the name, track, speed, angle,
 * style and total, then one row of clip scores per lap or per clipping. Rows and clip slots are
 * indexed straight from the data, so the data must not exceed the configured rows or the clip
 * labels in a row.
 */
using Impossible.Engine;
using Impossible.Game.Racing;
using Impossible.Graphics;
using UnityEngine;

public class MITETORRaceResultView : MonoBehaviour {
	public GUIText2 playerNameLabel;
	public GUIText2 trackNameLabel;
	public GUIText2 speedLabel;
	public GUIText2 angleLabel;
	public GUIText2 styleLabel;
	public GUIText2 totalLabel;
	public GUIText2 totalTextLabel;
	public ClippingRoundInfo[] clippingRoundInfos;
		
	/// <summary>
	/// Serializable, so each row's labels can be assigned in the inspector.
	/// </summary>
	[System.Serializable]
	public class ClippingRoundInfo
	{
		public GUIText2 roundLabel;
		public GUIText2[] clipLabels;
		public GUIText2 totalLabel;
	}
	
	void Start()
	{
	}
	
	// Assigns all the MITETORDriftRace results data to the GUI
	public void LoadFromRaceResults(string playerName, string trackName, MITETORDriftRace.Results results)
	{
		Reset();
		
		// With {0:0}, strings pass through unchanged and numbers are rounded to whole values, so
		// 12.6 shows as 13.
		playerNameLabel.text = string.Format("{0:0}", playerName);
		trackNameLabel.text = string.Format("{0:0}", trackName);
		
		speedLabel.text = string.Format("{0:0}", results.SpeedScore);
		angleLabel.text = string.Format("{0:0}", results.AngleScore);
		styleLabel.text = string.Format("{0:0}", results.StyleScore);
		
		// A zero or negative score blanks both the total and its caption; Reset does not restore
		// totalTextLabel, so the caption stays blank for later loads on this view.
		if(results.Score > 0)
		{
			totalLabel.text = string.Format("{0:0}", results.Score);
		}
		else
		{
			totalTextLabel.text = string.Empty;
			totalLabel.text = string.Empty;
		}
		
		// Lap i fills row i and shows the round number i+1, so lap 0 is labelled 1.
		for(int i = 0; i < results.laps.Length; i++)
		{
			MITETORDriftRace.Results.Lap lap = results.laps[i];
			int[] lapClips = lap.ClipScores;
			
			clippingRoundInfos[i].roundLabel.text = (i+1).ToString("0");
			for(int j = 0; j < lapClips.Length; j++)
			{
				clippingRoundInfos[i].clipLabels[j].text = string.Format("{0:0}", lapClips[j]);
			}
			// The row total is the lap's ClipScore, not a sum of the labels above.
			clippingRoundInfos[i].totalLabel.text = string.Format("{0:0}", lap.ClipScore);
		}
	}
	
	// Assigns all the MITETORDriftRace results data to the GUI
	public void LoadFromLapResults(string playerName, string trackName, MITETORDriftRace.Results.Lap results)
	{
		Reset();
		
		playerNameLabel.text = string.Format("{0:0}", playerName);
		trackNameLabel.text = string.Format("{0:0}", trackName);
		
		speedLabel.text = string.Format("{0:0}", results.SpeedScore);
		angleLabel.text = string.Format("{0:0}", results.AngleScore);
		styleLabel.text = string.Format("{0:0}", results.StyleScore);
		
		if(results.Score > 0)
		{
			totalLabel.text = string.Format("{0:0}", results.Score);
		}
		else
		{
			totalTextLabel.text = string.Empty;
			totalLabel.text = string.Empty;
		}
		
		int[] lapClips = results.ClipScores;
		
		// A single lap always uses row 0 and leaves its round number blank.
		clippingRoundInfos[0].roundLabel.text = string.Empty;
		for(int j = 0; j < lapClips.Length; j++)
		{
			clippingRoundInfos[0].clipLabels[j].text = string.Format("{0:0}", lapClips[j]);
		}
		clippingRoundInfos[0].totalLabel.text = string.Format("{0:0}", results.ClipScore);
	}
	
	// Assigns the player result data to the GUI
	public void LoadFromPlayerResultData(MITETORRaceResultPlayer playerData)
	{
		Reset();
		
		playerNameLabel.text =  string.Format("{0:0}", playerData.playerName);
		trackNameLabel.text = string.Format("{0:0}", playerData.trackName);
		
		speedLabel.text =  string.Format("{0:0}", playerData.speed);
		angleLabel.text =  string.Format("{0:0}", playerData.angle);
		styleLabel.text =  string.Format("{0:0}", playerData.style);
		// Unlike the race and lap loaders, the total is shown even when it is zero.
		totalLabel.text =  string.Format("{0:0}", playerData.score);
		
		Impossible.Debug.Logs.Info("Matchup LoadFromPlayerResultData: playerData.playerName:"+playerData.playerName);
		Impossible.Debug.Logs.Info("Matchup LoadFromPlayerResultData: playerData.trackName:"+playerData.trackName);
		Impossible.Debug.Logs.Info("Matchup LoadFromPlayerResultData: playerData.speed:"+playerData.speed);
		Impossible.Debug.Logs.Info("Matchup LoadFromPlayerResultData: playerData.angle:"+playerData.angle);
		Impossible.Debug.Logs.Info("Matchup LoadFromPlayerResultData: playerData.style:"+playerData.style);
		Impossible.Debug.Logs.Info("Matchup LoadFromPlayerResultData: playerData.score:"+playerData.score);
		
		// i counts clippings across all rounds, so each clipping gets its own row: two rounds of
		// two clippings fill rows 0 to 3. Round labels stay blank.
		int i = 0;
		int j = 0;
		foreach(MITETORRaceResultClippingRound lap in playerData.clipRounds)
		{
			foreach(MITETORRaceResultClipping clip in lap.clippings)
			{
				j = 0;
				// The row total is summed from turnValue, so items 3, 5 and 2 give 10; the stored
				// clipping total is not read.
				int tempTotal = 0;
				foreach(MITETORRaceResultClippingItem item in clip.items)
				{
					clippingRoundInfos[i].clipLabels[j].text = string.Format("{0:0}", item.turnValue);
					tempTotal+=item.turnValue;
					j++;
				}
				clippingRoundInfos[i].totalLabel.text = string.Format("{0:0}", tempTotal);
				i++;
			}
		}
		
	}
	
	// Assigns the players' result data to the GUI
	public void LoadFromAttributeData(MITETORRaceResultsData resultsData)
	{
		// i restarts at 0 for each player, and the labels are shared and reset for each player, so
		// the last player in the list is what stays shown.
		foreach(MITETORRaceResultPlayer player in resultsData.players)
		{
			Reset();
			
			playerNameLabel.text =  string.Format("{0:0}", player.playerName);
			trackNameLabel.text = string.Format("{0:0}", player.trackName);
			
			speedLabel.text =  string.Format("{0:0}", player.speed);
			angleLabel.text =  string.Format("{0:0}", player.angle);
			styleLabel.text =  string.Format("{0:0}", player.style);
			totalLabel.text =  string.Format("{0:0}", player.score);
			
			Impossible.Debug.Logs.Info("Matchup LoadFromPlayerResultData: playerData.playerName:"+player.playerName);
			Impossible.Debug.Logs.Info("Matchup LoadFromPlayerResultData: playerData.trackName:"+player.trackName);
			Impossible.Debug.Logs.Info("Matchup LoadFromPlayerResultData: playerData.speed:"+player.speed);
			Impossible.Debug.Logs.Info("Matchup LoadFromPlayerResultData: playerData.angle:"+player.angle);
			Impossible.Debug.Logs.Info("Matchup LoadFromPlayerResultData: playerData.style:"+player.style);
			Impossible.Debug.Logs.Info("Matchup LoadFromPlayerResultData: playerData.score:"+player.score);
			
			int i = 0;
			int j = 0;
			foreach(MITETORRaceResultClippingRound lap in player.clipRounds)
			{
				foreach(MITETORRaceResultClipping clip in lap.clippings)
				{
					j = 0;
					int tempTotal = 0;
					foreach(MITETORRaceResultClippingItem item in clip.items)
					{
						clippingRoundInfos[i].clipLabels[j].text = string.Format("{0:0}", item.turnValue);
						tempTotal+=item.turnValue;
						j++;
					}
					clippingRoundInfos[i].totalLabel.text = string.Format("{0:0}", tempTotal);
					i++;
				}
			}
			
		}
		
	}
	
	/// <summary>
	/// Round and total labels go blank while every clip slot shows a dash, so slots the data never
	/// reaches read as a dash.
	/// </summary>
	public void Reset()
	{
		foreach(ClippingRoundInfo info in clippingRoundInfos)
		{
			info.roundLabel.text = string.Empty;
			info.totalLabel.text = string.Empty;
			for(int i = 0; i < info.clipLabels.Length; i++)
			{
				info.clipLabels[i].text = "-";
			}
		}
	}
}
