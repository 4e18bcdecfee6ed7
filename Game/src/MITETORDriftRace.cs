/*
 * Runs a drift race on top of the base Race by keeping a results tree of competitor, then lap,
 * then turn, sized from the scene's drift turns. Drift controllers call ScoringStart when they
 * enter a turn and ScoringFinish when they leave it. In between, LateUpdate scores each registered
 * drifter, using the current lapIdx and the turn's sorted index. MarkLap holds a lap back until
 * the whole field has finished it, and FinishLap then shows lap results, advances lapIdx and
 * restarts. PostRace either hands all results to a local container or publishes them as JSON
 * through the matchup, then polls for the opponent's results before loading the next scene.
 */
using UnityEngine;
using Impossible.Engine;
using Impossible.Game.Racing;
using System;
using System.Collections;
using System.Collections.Generic;

public class MITETORDriftRace : Race {
	[Serializable]
	public class Results {
		[Serializable]
		public class Lap {
			[Serializable]
			public class Turn {
				/// <summary>
				/// Becomes true only when ScoringFinish reports a clean drift; a turn that was
				/// never entered stays false.
				/// </summary>
				bool completed;
				public float style;
				public float speed;
				public float angle;

				public float[] clips;

				public float clippingPointMaxDistance;
				public int clippingPointMaxPoints;

				/// <summary>
				/// clipCount must equal the turn's clippingPoints length, because ScoreClipping in
				/// the race writes clips by the same index. Reset fills clips with float.MaxValue
				/// so that the first measured distance always wins the Mathf.Min.
				/// </summary>
				public Turn(int clipCount, float clipDistanceMax, int clipPointsMax) {
					clippingPointMaxDistance = clipDistanceMax;
					clippingPointMaxPoints = clipPointsMax;
					clips = new float[clipCount];
					Reset();
				}

				public bool Completed {
					get { return completed; }
					// Setting false resets the turn, so an unclean drift keeps no style, speed,
					// angle or clip points. Setting true leaves the built-up scores as they are.
					set {
						completed = value;
						if(completed == false) {
							Reset();
						}
					}
				}

				public void Reset() {
					completed = false;
					style = 0;
					speed = 0;
					angle = 0;
					for(int idx = 0; idx < clips.Length; ++idx) {
						clips[idx] = float.MaxValue;
					}
				}

				/// <summary>
				/// Recomputed on every read. An unmeasured point (float.MaxValue) clamps to the
				/// maximum distance and therefore scores 0.
				/// </summary>
				public int[] ClipScores {
					get {
						int[] scores = new int[clips.Length];
						for(int idx = 0; idx < clips.Length; ++idx) {
							scores[idx] = ScoreClipping(clips[idx]);
						}
						return scores;
					}
				}

				public int ClipScore {
					get {
						int score = 0;
						foreach(int value in ClipScores) {
							score += value;
						}
						return score;
					}
				}

				/// <summary>
				/// Falls off linearly, from full points at distance 0 to none at
				/// clippingPointMaxDistance or beyond; negative distances clamp to 0. Example: max
				/// distance 4, max points 100 and dist 1 give usedDist 3, pct 0.75 and a score of
				/// 75.
				/// </summary>
				public int ScoreClipping(float dist) {
					float usedDist = clippingPointMaxDistance - Mathf.Clamp(dist, 0, clippingPointMaxDistance);
					float scorePct = usedDist / clippingPointMaxDistance;
					return Mathf.RoundToInt(scorePct * clippingPointMaxPoints);
				}

				/// <summary>
				/// Lists the measured distances with two decimals, space-separated, and skips
				/// unmeasured points. Its entries can therefore be fewer than those of
				/// ClipScoresText, which lists every point.
				/// </summary>
				public string ClipDistancesText {
					get {
						string text = string.Empty;
						Array.ForEach(clips, (clip) => {
							if(clip != float.MaxValue) {
								text += clip.ToString("f2") + " ";
							}
						});
						return text;
					}
				}

				public string ClipScoresText {
					get {
						string text = string.Empty;
						Array.ForEach(ClipScores, (clip) => {
								text += clip.ToString("f2") + " ";
						});
						return text;
					}
				}

				/// <summary>
				/// The three built-up floats plus the whole-number clip points. Clip points are
				/// therefore integers, while the rest can be fractional.
				/// </summary>
				public float Score {
					get {
						float score = style + speed + angle;
						foreach (int value in ClipScores) {
							score += value;
						}
						return score;
					}
				}
			}

			/// <summary>
			/// Indexed like the race's name-sorted turns array. It stays null until ResetResults
			/// assigns it, and every property below iterates it.
			/// </summary>
			public Turn[] turns;

			public Lap() {
				
			}

			public float Score {
				get {
					float score = 0;
					foreach(Turn turn in turns) {
						score += turn.Score;
					}
					return score;
				}
			}

			public float SpeedScore {
				get {
					float score = 0;
					foreach(Turn turn in turns) {
						score += turn.speed;
					}
					return score;
				}
			}

			public float AngleScore {
				get {
					float score = 0;
					foreach(Turn turn in turns) {
						score += turn.angle;
					}
					return score;
				}
			}

			public float StyleScore {
				get {
					float score = 0;
					foreach(Turn turn in turns) {
						score += turn.style;
					}
					return score;
				}
			}

			public float ClipScore {
				get {
					float score = 0;
					foreach(Turn turn in turns) {
						score += turn.ClipScore;
					}
					return score;
				}
			}

			/// <summary>
			/// Flattened in turn order, then in clipping-point order within each turn.
			/// </summary>
			public int[] ClipScores {
				get {
					List<int> scores = new List<int>();
					foreach(Turn turn in turns) {
						foreach(int value in turn.ClipScores) {
							scores.Add(value);
						}
					}
					return scores.ToArray();
				}
			}

			/// <summary>
			/// CompletedTurns plus FailedTurns always equals turns.Length. A turn that was never
			/// driven counts as failed, because completed starts false.
			/// </summary>
			public int CompletedTurns {
				get	{
					int count = 0;
					Array.ForEach(turns, (turn) => count += turn.Completed ? 1 : 0);
					return count;
				}
			}

			public int FailedTurns {
				get {
					int count = 0;
					Array.ForEach(turns, (turn) => count += turn.Completed ? 0 : 1);
					return count;
				}
			}

			public void Reset() {
				foreach(Turn turn in turns) {
					turn.Reset();
				}
			}
		}
		/// <summary>
		/// One entry per race lap, sized to lapCount by ResetResults.
		/// </summary>
		public Lap[] laps;

		/// <summary>
		/// Both are filled lazily by the PlayerName and UniqueId getters.
		/// </summary>
		string playerName;
		string udid;

		public Results() {

		}

		public float Score {
			get {
				float score = 0;
				foreach(Lap lap in laps) {
					score += lap.Score;
				}
				return score;
			}
		}

		public float SpeedScore {
			get {
				float score = 0;
				foreach(Lap lap in laps) {
					score += lap.SpeedScore;
				}
				return score;
			}
		}

		public float AngleScore {
			get {
				float score = 0;
				foreach(Lap lap in laps) {
					score += lap.AngleScore;
				}
				return score;
			}
		}

		public float StyleScore {
			get {
				float score = 0;
				foreach(Lap lap in laps) {
					score += lap.StyleScore;
				}
				return score;
			}
		}

		/// <summary>
		/// On first read this generates a new GUID string, which is replaced by
		/// iPhoneSettings.uniqueIdentifier on iPhone and Android players. The value then stays
		/// until it is assigned.
		/// </summary>
		public string UniqueId {
			get {
				if(string.IsNullOrEmpty(udid)) {
					udid = System.Guid.NewGuid().ToString();
					if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
						udid = iPhoneSettings.uniqueIdentifier;
					}
				}
				return udid;
			}
			set {
				udid = value;
			}
		}

		/// <summary>
		/// Falls back to "Player" when unset or empty, and stores that fallback.
		/// </summary>
		public string PlayerName {
			get {
				if(string.IsNullOrEmpty(playerName)) {
					playerName = "Player";
				}
				return playerName;
			}
			set {
				playerName = value;
			}
		}

		public int CompletedTurns {
			get {
				int count = 0;
				Array.ForEach(laps, (lap) => count += lap.CompletedTurns);
				return count;
			}
		}

		public int FailedTurns {
			get {
				int count = 0;
				Array.ForEach(laps, (lap) => count += lap.FailedTurns);
				return count;
			}
		}

		public void Reset() {
			foreach(Lap lap in laps) {
				lap.Reset();
			}
		}
	}

	/// <summary>
	/// Scoring settings. For angle and speed, the PointMax value is the points earned per second at
	/// full value. The style and clip values feed ScoreEntryAngle and each Turn's clip scoring.
	/// </summary>
	public int styleScorePointMax;
	public int speedScorePointMax;
	public int speedScoreDiffMax;
	public int angleScorePointMax;
	public int angleScoreEntryBoost;
	public int clipScorePointMax;
	public int clipScoreDistMax;

	public bool startLightsEnabled;
	public AudioClip[] startBeeps;
	public bool introCameraEnabled;
	public Camera camera;
	public GameObject hud;
	public MITETORRaceResultView[] lapResultsViews;
	public GameObject loadingView;

	/// <summary>
	/// Set in Start. It is used both to find the container object by name and to load the networked
	/// prefab from Resources.
	/// </summary>
	private string raceResultContainerName;
	public MITETORRaceResultContainer raceResultContainer;
	
	/// <summary>
	/// Found by ResetResults and sorted case-insensitively by name, so result indexes follow object
	/// names rather than the order FindObjects returns.
	/// </summary>
	MITETORDriftTurn[] turns;
	/// <summary>
	/// Zero-based current lap, advanced by FinishLap. Once it reaches lapCount,
	/// FindCompetitorLapResults returns null and scoring stops.
	/// </summary>
	int lapIdx;
	/// <summary>
	/// Parallel to competitors, index for index.
	/// </summary>
	List<Results> competitorResults;

	/// <summary>
	/// Holds only drifters currently inside a turn: ScoringStart adds them and ScoringFinish
	/// removes them.
	/// </summary>
	List<MITETORDriftController> drifters;

	[SerializeField] bool waitingForOtherPlayerToFinish = true;

	/// <summary>
	/// Counts CheckIfFinishedNetwork calls since PostRace reset it.
	/// </summary>
	int waitCurrentIteration;
	/// <summary>
	/// PostRace overwrites this with 30 for networked play and 0 for local play.
	/// </summary>
	[SerializeField] int waitIterations = 12;

	/// <summary>
	/// The container name and the container itself are set up before base.Start runs.
	/// </summary>
	public override IEnumerator Start() {
		lapIdx = 0;
		drifters = new List<MITETORDriftController>();
		raceResultContainerName = "Race Result Container";
		InitResultsContainer();
		yield return StartCoroutine(base.Start());
	}

	public void InitResultsContainer() {
			if(IsNetworked) {
				InitNetworkRaceResultsContainer(raceResultContainerName);
			} else {
				InitLocalRaceResultsContainer(raceResultContainerName);
			}
	}

	/// <summary>
	/// Reuses a scene object with this name and clears its old results, or adds the container
	/// component if the object lacks it. Only when no such object exists is a new one created.
	/// </summary>
	public void InitLocalRaceResultsContainer(string objectName) {
		GameObject raceResultObj = GameObject.Find(objectName);
		
		if(raceResultObj != null) {
			raceResultContainer = raceResultObj.GetComponent<MITETORRaceResultContainer>();
			
			// Just in case both ended up in the scene
			if(raceResultContainer != null) {
				raceResultContainer.ClearResults();
			} else {
				raceResultContainer = raceResultObj.AddComponent<MITETORRaceResultContainer>();
			}
		} else {
			// Create the local race results managing object
			CreateLocalRaceResultsContainer(objectName);
		}
	}
	
	public void CreateLocalRaceResultsContainer(string objectName) {
		GameObject raceResultObj = new GameObject(objectName);
		raceResultContainer = raceResultObj.AddComponent<MITETORRaceResultContainer>();
	}
	
	/// <summary>
	/// A found object is expected to carry the container component, and its results are cleared.
	/// </summary>
	public void InitNetworkRaceResultsContainer(string objectName) {
		GameObject raceResultObj = GameObject.Find(objectName);
		
		if(raceResultObj != null) {
			raceResultContainer = raceResultObj.GetComponent<MITETORRaceResultContainer>();
			raceResultContainer.ClearResults();
		} else {
			// Create the network race results managing object
			CreateNetworkRaceResultsContainer(objectName);
		}
	}

	/// <summary>
	/// Only the server instantiates the prefab, through Network.Instantiate, so on clients
	/// raceResultContainer is left unset here. Unity names instantiated copies with a "(Clone)"
	/// suffix, which is why GetRaceResultsContainer also looks for that name.
	/// </summary>
	public void CreateNetworkRaceResultsContainer(string objectName) {
		if(Network.isServer) {
			UnityEngine.Object template = Resources.Load(objectName);
			raceResultContainer = (Network.Instantiate(template, transform.position, transform.rotation, 0) as GameObject).GetComponent<MITETORRaceResultContainer>();
			raceResultContainer.name = objectName;
			raceResultContainer.ClearResults();
		}
	}

	/// <summary>
	/// A networked client looks the object up again on each call, because it appears only once the
	/// server's instantiation arrives. In every other case the cached field is returned, and it can
	/// be null.
	/// </summary>
	public MITETORRaceResultContainer GetRaceResultsContainer() {
		if(IsNetworked && Network.isClient) {
			GameObject raceResultObj = GameObject.Find(raceResultContainerName);
			if(raceResultObj == null) {
				raceResultObj = GameObject.Find(raceResultContainerName + "(Clone)");
			}
			if(raceResultObj != null) {
				raceResultContainer = raceResultObj.GetComponent<MITETORRaceResultContainer>();
			}
		}

		return raceResultContainer;
	}
	
	/// <summary>
	/// Runs once per frame after all Update calls, and scores only the drifters currently inside a
	/// turn.
	/// </summary>
	public void LateUpdate() {
		foreach(MITETORDriftController drifter in drifters) {
			ScoringUpdate(drifter);
		}
	}
	
	protected override Type GetHandheldControllerType() {
		return typeof(MITETORDriftHandheldController);
	}

	protected override Type GetAIControllerType() {
		return typeof(MITETORDriftAIController);
	}

	/// <summary>
	/// True when every competitor's completed-lap count equals the first competitor's. Example:
	/// counts {2,2} give true, while {2,1} fail the equality check. It needs at least one entry in
	/// competitorLapDetails.
	/// </summary>
	public bool AllCompetitorsAreFinishedWithLatestLap {
		get {
			int lap = competitorLapDetails[0].Completed;
			int max = 0;
			bool allCompleted = competitorLapDetails.TrueForAll((LapDetails details) => { max = Math.Max(max, details.Completed); return details.Completed == lap; });
			return allCompleted && lap == max;
		}
	}

	/// <summary>
	/// A lap is recorded when the field is level, or when this competitor's count is below
	/// LatestLapCompleted. A competitor already at that count while others trail is ignored.
	/// Recording a lap disables that competitor's controller, so it waits. The second check reads
	/// the updated counts, so the competitor who evens up the field starts FinishLap.
	/// </summary>
	public override void MarkLap(Competitor competitor) {
		// Set completed view, go to next lap
		// if no more laps then show score results, then back to garage
		
		// Can only mark a lap completed if the rest of the team have finished their current lap
		if(AllCompetitorsAreFinishedWithLatestLap || FindCompetitorLapDetails(competitor).Completed < LatestLapCompleted) {
			base.MarkLap(competitor);
			competitor.controller.enabled = false;
		}
		
		if(AllCompetitorsAreFinishedWithLatestLap) {
			StartCoroutine(FinishLap());
		}
	}
	
	/// <summary>
	/// Shows lap results and then advances lapIdx, so the next lap's result reset, prologue lap
	/// title and start order all use the new lap. After the last lap it stops without resetting
	/// vehicles.
	/// </summary>
	IEnumerator FinishLap() {
		yield return StartCoroutine(EndSequence());

		yield return StartCoroutine(EpilogueSequence());
		lapIdx += 1;

		if(lapIdx >= lapCount) {
			yield break;
		}
		
		ResetCompetitorVehicles();
		yield return StartCoroutine(PrologueSequence());
		yield return StartCoroutine(BeginSequence());

		// Once the restart has finished in a networked race, a matchup that is no longer filled is
		// treated as a disconnect.
		if(IsNetworked) { 
			MatchupContainer matchupContainerObject = Objects.FindObject<MatchupContainer>();
			if(matchupContainerObject != null) {
				Impossible.Net.MatchupGame matchupGame = matchupContainerObject.matchupGameComponent;
				if(!matchupGame.IsMatchupFilled) {
					OnDisconnectedMatch();
				}
			}
		}
	}

	// Called when the race finishes.
	protected override void PostRace() {
		// Networked play publishes this side's results as JSON in its "results" player attribute,
		// then polls CheckIfFinishedNetwork every 2 seconds. Local play hands over all results,
		// the lap details and the track name, then moves straight to the next UI scene.
		if(IsNetworked) {
			MITETORRaceResultPlayer results = new MITETORRaceResultPlayer();
			waitingForOtherPlayerToFinish = true;
			waitIterations = 30;
			waitCurrentIteration = 0;

			MatchupContainer containerObj = Objects.FindObject<MatchupContainer>();
			
			Impossible.Net.MatchupGame matchupGame = null;
			if(containerObj != null) {
				matchupGame = containerObj.matchupGameComponent;
			}
			if(matchupGame != null) {
				int idx = 0;
				// On a networked client the local player's results are taken from index 1, and the
				// server's from index 0, as EpilogueSequence does by Network.isClient. A client's seat 0
				// is the server's car, also after the server has left (this runs again then).
				if(competitors[0].controller is Impossible.Simulation.Vehicles.NetworkController) {
					if(competitorResults.Count > 1) idx = 1;
				}
				// Only one player's results are serialized here; each side publishes its own.
				results = CreateRaceResultsPlayerData(idx, competitorResults[idx], competitorLapDetails[idx]);
				results.playerName = MITETORProfiles.Current.username;
				string json = Impossible.Engine.Json.JsonMapper.ToJson(results);
				matchupGame.SetPlayerAttributeString(Network.player, "results", json);
			}

			InvokeRepeating("CheckIfFinishedNetwork", 0, 2);
		} else {
			raceResultContainer = GetRaceResultsContainer();
			
			// don't wait for network data, just go to the results screen
			waitingForOtherPlayerToFinish = false;
			waitIterations = 0;
			if(raceResultContainer != null) {
				// Only the first competitor gets the profile name. The others fall back to
				// PlayerName's default unless it is assigned.
				competitorResults[0].PlayerName = MITETORProfiles.Current.username;
				raceResultContainer.results = competitorResults;
				raceResultContainer.lapDetails = competitorLapDetails;
				raceResultContainer.trackName = track.name;
			}
			Objects.FindRequiredObject<MITETORGlobal>().uiFlow.Advance().LoadScene();	
		}
	}
	
	/// <summary>
	/// Stops waiting when the opponent's "results" attribute is non-empty, when the matchup is no
	/// longer filled, or when waitCurrentIteration exceeds waitIterations. With 30 iterations and
	/// calls at 0, 2, 4 seconds and so on, the timeout hits on the 31st call, about 60 seconds
	/// after PostRace. If no MatchupContainer exists, only the timeout ends the wait.
	/// </summary>
	public void CheckIfFinishedNetwork() {
		Impossible.Debug.Logs.Info("CheckIfFinishedNetwork");
		waitCurrentIteration++;
		Impossible.Debug.Logs.Info("CheckIfFinishedNetwork waitCurrentIteration:" + waitCurrentIteration);
		
		MatchupContainer containerObj = Objects.FindObject<MatchupContainer>();
		
		Impossible.Net.MatchupGame matchupGame = null;
		if(containerObj != null) {
			matchupGame = containerObj.matchupGameComponent;
		}

		if(matchupGame != null) {
			Impossible.Debug.Logs.Info("CheckIfFinishedNetwork checking matchupGame:" + waitCurrentIteration);
			if(matchupGame.IsMatchupFilled) {
				Impossible.Debug.Logs.Info("CheckIfFinishedNetwork checking matchupGame.IsMatchupFilled:" + matchupGame.IsMatchupFilled);
				Impossible.Debug.Logs.Info("CheckIfFinishedNetwork matchupGame.GetOpponentPlayerAttributeString:" + matchupGame.GetOpponentPlayerAttributeString("results"));
				Impossible.Debug.Logs.Info("CheckIfFinishedNetwork matchupGame.GetLocalPlayerAttributeString:" + matchupGame.GetLocalPlayerAttributeString("results"));
				
				if(!string.IsNullOrEmpty(matchupGame.GetOpponentPlayerAttributeString("results"))) { // Only our own results are sent, so just check if the opponent sent theirs
					Impossible.Debug.Logs.Info("CheckIfFinishedNetwork checking matchupGame.GetOpponentPlayerAttributeString:" + matchupGame.GetOpponentPlayerAttributeString("results"));
					waitingForOtherPlayerToFinish = false;
				}
			} else {
				Impossible.Debug.Logs.Info("CheckIfFinishedNetwork other player left:" + waitCurrentIteration);
				waitingForOtherPlayerToFinish = false;
			}
		}
		// Will just automatically go to UISCENE after a timeout
		if(waitCurrentIteration > waitIterations) {
			waitingForOtherPlayerToFinish = false;
			Impossible.Debug.Logs.Info("CheckIfFinishedNetwork Finished player waited too long...:" + waitCurrentIteration);
		}

		if(waitingForOtherPlayerToFinish == false) {
			StartCoroutine(CountdownToMatchEnd());
		}
	}

	public IEnumerator CountdownToMatchEnd() {
		Impossible.Debug.Logs.Info("CountdownToMatchEnd finishing...");
		// The network message queue is paused until the results scene, so an opponent who gets
		// there first and leaves the match does not take its results from this side.
		Network.isMessageQueueRunning = false;
		yield return new WaitForSeconds(1.0f);
		// Moves the shared UI flow one step forward and loads that scene, as the local branch of
		// PostRace does.
		Objects.FindRequiredObject<MITETORGlobal>().uiFlow.Advance().LoadScene();
	}
	
	/// <summary>
	/// Rebuilds the whole tree: competitors times lapCount times turns, with each Turn sized to its
	/// turn's clipping-point count. Example: 2 competitors, 3 laps and 4 turns give 24 Turn
	/// objects.
	/// </summary>
	protected override void ResetResults() {
		base.ResetResults();
		turns = Objects.FindObjects<MITETORDriftTurn>();
		Array.Sort(turns, (a, b) => String.Compare(a.name, b.name, true));
		
		competitorResults = new List<Results>(competitors.Count);
		for(int idx = 0; idx < competitors.Count; ++idx) {
			Results results = new Results();
			results.laps = new Results.Lap[lapCount];
			for(int lap = 0; lap < lapCount; ++lap) {
				results.laps[lap] = new Results.Lap();
				results.laps[lap].turns = new Results.Lap.Turn[this.turns.Length];
				for(int turn = 0; turn < this.turns.Length; ++turn) {
					results.laps[lap].turns[turn] = new Results.Lap.Turn(
						turns[turn].clippingPoints.Length,
						clipScoreDistMax,
						clipScorePointMax
					);
				}
			}
			competitorResults.Add(results);
		}
	}
	
	/// <summary>
	/// Clears only the current lap for every competitor, keeping earlier laps for the race totals.
	/// </summary>
	protected override void ResetLapResults() {
		for(int idx = 0; idx < competitors.Count; ++idx) {
			competitorResults[idx].laps[lapIdx].Reset();
		}
	}

	/// <summary>
	/// Compares by reference and returns -1 for a turn not in the array, including a null
	/// AttachedTurn.
	/// </summary>
	public int FindTurnIndex(MITETORDriftTurn turn) {
		return Array.FindIndex(turns, (MITETORDriftTurn cur) => cur == turn);
	}

	/// <summary>
	/// Matches on the drift controller component of each competitor's vehicle; returns -1 if none
	/// matches.
	/// </summary>
	public int FindCompetitorIndex(MITETORDriftController drifter) {
		return competitors.FindIndex((Competitor cur) => {
			return cur.vehicle.GetComponent<MITETORDriftController>() == drifter;
		});
	}

	/// <summary>
	/// Returns null after the last lap or for an unknown drifter, and callers skip scoring on null.
	/// </summary>
	public Results.Lap FindCompetitorLapResults(MITETORDriftController drifter) {
		if(lapIdx >= lapCount) return null;
		int idx = FindCompetitorIndex(drifter);
		if(idx == -1) return null;
		return competitorResults[idx].laps[lapIdx];
	}

	public Results.Lap.Turn FindCompetitorTurnResults(MITETORDriftController drifter) {
		int idx = FindTurnIndex(drifter.AttachedTurn);
		if(idx == -1) return null;
		Results.Lap lapResults = FindCompetitorLapResults(drifter);
		if(lapResults == null) return null;
		return lapResults.turns[idx];
	}

	/// <summary>
	/// Registers the drifter for per-frame scoring and adds a one-off entry bonus to style. A
	/// drifter with no result slot is still registered, and ScoringUpdate then skips it each frame.
	/// </summary>
	public void ScoringStart(MITETORDriftController drifter) {
		drifters.Add(drifter);
		Results.Lap.Turn turnResults = FindCompetitorTurnResults(drifter);
		if(turnResults != null) {
			ScoreEntryAngle(drifter, turnResults);
		}
	}

	/// <summary>
	/// A false clean flag wipes this turn's scores through the Completed setter. Removing the
	/// drifter stops LateUpdate from scoring it.
	/// </summary>
	public void ScoringFinish(MITETORDriftController drifter, bool clean) {
		Results.Lap.Turn turnResults = FindCompetitorTurnResults(drifter);
		turnResults.Completed = clean;
		drifters.Remove(drifter);
	}

	void ScoringUpdate(MITETORDriftController drifter) {
		Results.Lap.Turn turnResults = FindCompetitorTurnResults(drifter);
		if(turnResults == null) return;
		ScoreAngle(drifter, turnResults);
		ScoreSpeed(drifter, turnResults);
		ScoreStyle(drifter, turnResults);
		ScoreClipping(drifter, turnResults);
	}

	/// <summary>
	/// Unlike ScoreAngle, this keeps the sign of DriftAngle / maxInsideAngle. Example: angle 20,
	/// max 40, styleScorePointMax 10 and boost 3 give 0.5 × 10 × 3 = 15 style points.
	/// </summary>
	void ScoreEntryAngle(MITETORDriftController drifter, Results.Lap.Turn turnResults) {
		float anglePct = drifter.DriftAngle / drifter.maxInsideAngle;
		turnResults.style += anglePct * styleScorePointMax * angleScoreEntryBoost;
	}

	/// <summary>
	/// Not clamped, so angles past maxInsideAngle earn more than full rate. Example: angle 30, max
	/// 40, angleScorePointMax 20 and a 0.02 s frame add 0.75 × 20 × 0.02 = 0.3.
	/// </summary>
	void ScoreAngle(MITETORDriftController drifter, Results.Lap.Turn turnResults) {
		turnResults.angle += Mathf.Abs(drifter.DriftAngle / drifter.maxInsideAngle) * angleScorePointMax * Time.deltaTime;
	}

	/// <summary>
	/// Maps speed linearly from minimumSpeed (0) to maximumSpeed (full rate). Speeds below the
	/// minimum subtract points, and speeds above the maximum exceed full rate. Example: min 10, max
	/// 30, speed 25, max points 50 and dt 0.02 add 15/20 × 50 × 0.02 = 0.75.
	/// </summary>
	void ScoreSpeed(MITETORDriftController drifter, Results.Lap.Turn turnResults) {
		MITETORDriftTurn turn =  drifter.AttachedTurn;
		float speedRange = turn.maximumSpeed - turn.minimumSpeed;
		float driftSpeed = drifter.Speed - turn.minimumSpeed;
		turnResults.speed += driftSpeed / speedRange * speedScorePointMax * Time.deltaTime;
	}

	void ScoreStyle(MITETORDriftController drifter, Results.Lap.Turn turnResults) {
	}

	/// <summary>
	/// For each clipping point, this takes the distance to the nearest point on the car's bounds,
	/// which is 0 when the point lies inside them. It keeps the minimum across frames, and
	/// Turn.ScoreClipping turns that minimum into points.
	/// </summary>
	void ScoreClipping(MITETORDriftController drifter, Results.Lap.Turn turnResults) {
		MITETORDriftTurn turn = drifter.AttachedTurn;
		for(int idx = 0; idx < turn.clippingPoints.Length; ++idx) {
			Transform point = turn.clippingPoints[idx];
			Vector3 hitPosition = drifter.rigidbody.ClosestPointOnBounds(point.transform.position);
			float hitDistance = Vector3.Distance(point.transform.position, hitPosition);
			turnResults.clips[idx] = Mathf.Min(hitDistance, turnResults.clips[idx]);
		}
	}

	/// <summary>
	/// After the base prologue, this hides the HUD and start lights. It can play the intro camera,
	/// then fades out the loading view, restores the follow camera and HUD, and can run the
	/// start-light countdown.
	/// </summary>
	protected override IEnumerator PrologueSequence() {
		yield return StartCoroutine(base.PrologueSequence());
		MITETORGlobal g = Objects.FindObject<MITETORGlobal>();
		if(g != null) {
			g.sounds.StopAmbience();
		}
		hud.SetActiveRecursively(false);

		MITETORDriftTrack dtrack = track as MITETORDriftTrack;
		dtrack.TurnOffStartLights();
		
		if(introCameraEnabled) {
			MITETORDriftRacePrologue srcPrologue = Objects.FindRequiredObject<MITETORDriftRacePrologue>();
			// The source is deactivated except for its root, so the Instantiate copy starts with
			// inactive children until it is activated on the next line.
			srcPrologue.gameObject.SetActiveRecursively(false);
			srcPrologue.gameObject.active = true;
			MITETORDriftRacePrologue prologue = Instantiate(srcPrologue) as MITETORDriftRacePrologue;
			prologue.gameObject.SetActiveRecursively(true);
			// lapTitles needs one entry per lap, indexed by lapIdx.
			prologue.lapTitles[lapIdx].gameObject.SetActiveRecursively(true);
			iTweenEvent lapTitleEvent = prologue.lapTitles[lapIdx].GetComponent<iTweenEvent>();
			lapTitleEvent.Play();
			camera.GetComponent<Impossible.Graphics.Cameras.SmoothFollowController>().enabled = false;
			camera.transform.parent = prologue.cameraParent;
			camera.transform.localRotation = Quaternion.identity;
			camera.transform.localPosition = Vector3.zero;
			if(loadingView.active) {
				loadingView.FadeTo(0, 1.0f, 0.0f);
				yield return new WaitForSeconds(1.0f);
				loadingView.SetActiveRecursively(false);
			}
			yield return new WaitForSeconds(1.0f);
			foreach(iTweenEvent tween in prologue.transform.GetComponentsInChildren<iTweenEvent>()) {
				tween.Play();
			}
			yield return new WaitForSeconds(prologue.animationTime);
			prologue.lapTitles[lapIdx].gameObject.SetActiveRecursively(false);
			Destroy(prologue.gameObject);
		}

		// After the intro this view is already inactive, so this branch only runs when the intro
		// camera is off.
		if(loadingView.active) {
			loadingView.FadeTo(0, 1.0f, 0.0f);
			yield return new WaitForSeconds(1.0f);
			loadingView.SetActiveRecursively(false);
		}

		// Destroy takes effect at the end of the frame, and no yield lies between it and here, so
		// the camera is unparented before its prologue parent is removed.
		camera.transform.parent = null;
		camera.gameObject.SetActiveRecursively(true);
		camera.GetComponent<Impossible.Graphics.Cameras.SmoothFollowController>().enabled = true;
		hud.SetActiveRecursively(true);
		// Restores full alpha on the HUD materials, which EpilogueSequence faded to 0 on the
		// previous lap.
		Array.ForEach(
			hud.GetComponentsInChildren<Renderer>(),
			(item) => { Color cur = item.material.color; cur.a = 1.0f; item.material.color = cur; } // Fade in
		);
		// Enables the HUD controllers that SetupHumanCompetitorVehicleController added disabled.
		Array.ForEach(
			Objects.FindObjects<MITETORDriftHUDController>(),
			(item) => item.enabled = true
		);

		// Light 0 turns on after 2 s with beep 0. The middle lights follow one per second with
		// beep 1, and after a random 0.5 to 1 s the last light turns on with beep 2. With 4 lights
		// this happens at 2 s, 4 s, 5 s, then between 6.5 and 7 s. startBeeps needs three entries,
		// and startLightOnTextures needs one per light.
		if(startLightsEnabled) {
			AudioSource source = hud.GetComponent<AudioSource>();
			yield return new WaitForSeconds(2.0f);
			Renderer[] lights = dtrack.startLights;
			Texture[] onTextures = dtrack.startLightOnTextures;
			lights[0].material.SetTexture("_MainTex", onTextures[0]);
			source.PlayOneShot(startBeeps[0]);
			yield return new WaitForSeconds(2.0f);
			for(int idx = 1; idx < lights.Length - 1; ++idx) {
				lights[idx].renderer.material.SetTexture("_MainTex", onTextures[idx]);
				source.PlayOneShot(startBeeps[1]);
				yield return new WaitForSeconds(1.0f);
			}
			yield return new WaitForSeconds(.5f + UnityEngine.Random.value * .5f);
			source.PlayOneShot(startBeeps[2]);
			lights[lights.Length - 1].material.SetTexture("_MainTex", onTextures[lights.Length - 1]);
		}
	}

	/// <summary>
	/// With two or more competitors, only indexes 0 and 1 are released here, 1.5 s apart. The
	/// leader alternates by lap: competitor 0 starts first on lap 0, and competitor 1 on lap 1.
	/// </summary>
	protected override IEnumerator BeginSequence() {
		if(competitors.Count < 2) {
			yield return StartCoroutine(base.BeginSequence());
			yield break;
		}

		SetDriftControllersEnabled(true);
		startTime = Time.time;
		

		Competitor comp0 = competitors[(lapIdx) % 2];
		comp0.controller.enabled = true;

		yield return new WaitForSeconds (1.5f);

		Competitor comp1 = competitors[(lapIdx + 1) % 2];
		comp1.controller.enabled = true;
	}

	/// <summary>
	/// lapResultsViews is indexed by competitor, so it needs at least competitors.Count entries.
	/// Each networked side shows only its own index (server 0, client 1) under the profile name,
	/// while local play shows every competitor. The HUD fades out, the views stay 4 s, fade out
	/// over 1.5 s, and are then hidden.
	/// </summary>
	protected override IEnumerator EpilogueSequence() {
		yield return StartCoroutine(base.EpilogueSequence());
		hud.SetActiveRecursively(true);
		for(int idx = 0; idx < competitors.Count; ++idx) {
			MITETORRaceResultView resultsView = lapResultsViews[idx];
			if(resultsView != null) {
				if(IsNetworked) {
					// We have to check which client or server is ours because both of us load the scene

					if(Network.isClient && idx == 1 || Network.isServer && idx == 0) {
						resultsView.gameObject.SetActiveRecursively(true);
						resultsView.gameObject.FadeTo(1.0f, 1.0f, 0.0f);
						resultsView.LoadFromLapResults(MITETORProfiles.Current.username, track.name, competitorResults[idx].laps[lapIdx]);
					}
				} else {
					resultsView.gameObject.SetActiveRecursively(true);
					resultsView.gameObject.FadeTo(1.0f, 1.0f, 0.0f);
					resultsView.LoadFromLapResults(competitorResults[idx].PlayerName, track.name, competitorResults[idx].laps[lapIdx]);
				}

			}
		}
		hud.FadeTo(0, 1.0f, 0.0f);
		yield return new WaitForSeconds(4.0f);
		for(int idx = 0; idx < competitors.Count; ++idx) {
			lapResultsViews[idx].gameObject.FadeTo(0, 1.0f, 0.0f);
		}
		yield return new WaitForSeconds(1.5f);
		
		for(int idx = 0; idx < competitors.Count; ++idx) {
			lapResultsViews[idx].gameObject.SetActiveRecursively(false);
		}
	}
	
	public override void DisableCompetitors() {
		base.DisableCompetitors();
		SetDriftControllersEnabled(false);
	}
	
	public override void EnableCompetitors() {
		base.EnableCompetitors();
		SetDriftControllersEnabled(true);
	}
	
	/// <summary>
	/// Looks for the drift controller on the competitor controller's GameObject and skips
	/// competitors that have none.
	/// </summary>
	void SetDriftControllersEnabled(bool value) {
		foreach(Competitor competitor in competitors) {
			MITETORDriftController vehicle = competitor.controller.GetComponent<MITETORDriftController>();
			if(vehicle != null)
				vehicle.enabled = value;
		}
	}

	/// <summary>
	/// Human vehicles get both the drift and HUD controllers, added disabled. They are enabled
	/// later by SetDriftControllersEnabled and PrologueSequence.
	/// </summary>
	protected override void SetupHumanCompetitorVehicleController(HumanCompetitorSettings competitorSettings, GameObject vehicleObject) {
		base.SetupHumanCompetitorVehicleController(competitorSettings, vehicleObject);
		vehicleObject.AddComponent<MITETORDriftController>().enabled = false;
		vehicleObject.AddComponent<MITETORDriftHUDController>().enabled = false;
	}

	/// <summary>
	/// AI vehicles get only the drift controller, so no HUD controller is added for them.
	/// </summary>
	protected override void SetupAICompetitorVehicleController(AICompetitorSettings competitorSettings, GameObject vehicleObject) {
		base.SetupAICompetitorVehicleController(competitorSettings, vehicleObject);
		vehicleObject.AddComponent<MITETORDriftController>().enabled = false;
	}

	/// <summary>
	/// FinishLap runs as a coroutine, so PostRace runs at once, without waiting for the lap
	/// epilogue.
	/// </summary>
	public void OnDisconnectedMatch() {
		StartCoroutine(FinishLap());
		PostRace();
	}

	/// <summary>
	/// Race totals plus one clip round per lap, each holding one clipping with one item per turn,
	/// numbered from 1. Example: 2 laps and 3 turns give 2 rounds of 3 items. The name always comes
	/// from the local profile.
	/// </summary>
	private MITETORRaceResultPlayer CreateRaceResultsPlayerData(int playerIdx, Results results, LapDetails lapDetails) {
		MITETORRaceResultPlayer retval = new MITETORRaceResultPlayer();
		retval.playerName = MITETORProfiles.Current.username;
		retval.trackName = track.name;
		retval.score = results.Score;
		retval.speed = results.SpeedScore;
		retval.angle = results.AngleScore;
		retval.style = results.StyleScore;
		retval.completedDrifts = results.CompletedTurns;
		retval.failedDrifts = results.FailedTurns;
		retval.totalTime = lapDetails.TotalTime;
		
		for(int lapIdx = 0; lapIdx < results.laps.Length; ++lapIdx) {
			Results.Lap lapResults = results.laps[lapIdx];
			
			// Clip score!
			MITETORRaceResultClippingRound clipRound = new MITETORRaceResultClippingRound();
			
			// Create one round
			MITETORRaceResultClipping clipping = new MITETORRaceResultClipping();
			for(int turnIdx = 0; turnIdx < lapResults.turns.Length; ++turnIdx) {
				Results.Lap.Turn turnResults = lapResults.turns[turnIdx];
				MITETORRaceResultClippingItem clipItem = new MITETORRaceResultClippingItem();
				clipItem.turn = turnIdx + 1; // start at 1
				clipItem.turnValue = turnResults.ClipScore;
				clipping.items.Add(clipItem);
			}
			clipping.total = lapResults.ClipScore;
			clipRound.clippings.Add(clipping);
			retval.clipRounds.Add(clipRound);
		}
		
		return retval;
	}

	/// <summary>
	/// Same shape as CreateRaceResultsPlayerData but for a single lap, so it yields one clip round
	/// and no drift counts or time.
	/// </summary>
	private MITETORRaceResultPlayer CreateLapResultsPlayerData(int playerIdx, Results.Lap lapResults) {
		MITETORRaceResultPlayer retval = new MITETORRaceResultPlayer();
		retval.playerName = MITETORProfiles.Current.username;
		retval.trackName = track.name;
		retval.score = lapResults.Score;
		retval.speed = lapResults.SpeedScore;
		retval.angle = lapResults.AngleScore;
		retval.style = lapResults.StyleScore;

		MITETORRaceResultClippingRound clipRound = new MITETORRaceResultClippingRound();

		// Create one round
		MITETORRaceResultClipping clipping = new MITETORRaceResultClipping();
		for(int turnIdx = 0; turnIdx < lapResults.turns.Length; ++turnIdx) {
			Results.Lap.Turn turnResults = lapResults.turns[turnIdx];
			MITETORRaceResultClippingItem clipItem = new MITETORRaceResultClippingItem();
			clipItem.turn = turnIdx + 1; // start at 1
			clipItem.turnValue = turnResults.ClipScore;
			clipping.items.Add(clipItem);
		}
		clipping.total = lapResults.ClipScore;
		clipRound.clippings.Add(clipping);
		retval.clipRounds.Add(clipRound);
		return retval;
	}
}
