using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Impossible.Engine;
using Impossible.Graphics.Cameras;
using Impossible.Simulation.Vehicles;

namespace Impossible.Game.Racing
{
	/// <summary>
	/// Runs the race that the RaceSettings describe: loads the track's environment, makes one
	/// competitor per seat with its vehicle on the seat's start place, runs the prologue and the
	/// start, counts the laps that MarkLap is told of, and once every competitor has completed
	/// lapCount laps runs the end, whose epilogue is followed by PostRace.
	/// </summary>
	public class Race : MonoBehaviour
	{

		/// <summary>
		/// How far one competitor has come.
		/// </summary>
		public class LapDetails
		{

			/// <summary>
			/// Laps completed.
			/// </summary>
			public int Completed { get; set; }

			/// <summary>
			/// Time taken over the completed laps, each lap timed from its start (startTime).
			/// </summary>
			public float TotalTime { get; set; }

		}

		/// <summary>
		/// One seat of the race: its vehicle and the controller that drives it.
		/// </summary>
		public class Competitor
		{

			public Controller controller;
			public Vehicle vehicle;

		}

		public int lapCount = 1;

		/// <summary>
		/// The track raced on; when the level does not hold it, the race loads the environment named
		/// by the track settings.
		/// </summary>
		public Track track;

		/// <summary>
		/// The competitors in seat order, and their lap details in the same order.
		/// </summary>
		public List<Competitor> competitors;
		public List<LapDetails> competitorLapDetails;

		/// <summary>
		/// When the current lap began (Time.time).
		/// </summary>
		public float startTime;

		private RaceSettings raceSettings;

		/// <summary>
		/// True once the race's end has begun (EndSequence after the last lap).
		/// </summary>
		private bool ending;

		private RaceSettings Settings
		{
			get
			{
				// The settings the menus filled in, kept from the levels before this one.
				if (raceSettings == null)
				{
					raceSettings = Objects.FindRequiredObject<RaceSettings>();
				}
				return raceSettings;
			}
		}

		/// <summary>
		/// True when one seat is driven from the other end of the network.
		/// </summary>
		public bool IsNetworked
		{
			get
			{
				return Settings.GetNetworkCompetitorSettings() != null;
			}
		}

		/// <summary>
		/// The most laps any competitor has completed.
		/// </summary>
		public int LatestLapCompleted
		{
			get
			{
				int latest = 0;
				foreach (LapDetails details in competitorLapDetails)
				{
					latest = Mathf.Max(latest, details.Completed);
				}
				return latest;
			}
		}

		/// <summary>
		/// True when every competitor has completed lapCount laps.
		/// </summary>
		private bool IsOver
		{
			get
			{
				return competitorLapDetails.TrueForAll((LapDetails details) => details.Completed >= lapCount);
			}
		}

		public virtual IEnumerator Start()
		{
			// The race level is here: the network messages held while it loaded (a matchup holds
			// them) are handled again.
			Network.isMessageQueueRunning = true;
			if (track == null)
			{
				Application.LoadLevelAdditive(Settings.trackSettings.environmentName);
				// The environment is added at the start of the next frame.
				yield return null;
				track = Objects.FindRequiredObject<Track>();
			}

			yield return StartCoroutine(CreateCompetitors());
			ResetResults();

			yield return StartCoroutine(PrologueSequence());
			yield return StartCoroutine(BeginSequence());

			// The laps are counted by MarkLap; whatever the race does between laps happens meanwhile.
			// A game that ends each lap itself (its MarkLap runs EndSequence) has begun the end of
			// the last one by now.
			while (!IsOver)
			{
				yield return null;
			}
			if (!ending)
			{
				yield return StartCoroutine(EndSequence());
			}
		}

		/// <summary>
		/// Makes the competitors in seat order. A local seat's vehicle is instantiated from the
		/// template named by its settings on the seat's start place, and waits there with its
		/// controller disabled; the player's is instantiated over the network in a networked race,
		/// so that the opponent's race gets it as its network seat's vehicle. Each vehicle gets the
		/// paint its seat's settings name.
		/// </summary>
		private IEnumerator CreateCompetitors()
		{
			CompetitorSettings[] settings = Settings.competitorSettings;
			competitors = new List<Competitor>();
			for (int index = 0; index < settings.Length; ++index)
			{
				Competitor competitor = new Competitor();
				competitors.Add(competitor);
				if (settings[index] is NetworkCompetitorSettings)
				{
					continue;
				}

				Transform place = track.startPlaces[index];
				UnityEngine.Object template = Resources.Load(settings[index].vehicleName);
				GameObject vehicleObject;
				if (settings[index] is HumanCompetitorSettings)
				{
					if (IsNetworked)
					{
						vehicleObject = Network.Instantiate(template, place.position, place.rotation, 0) as GameObject;
					}
					else
					{
						vehicleObject = Instantiate(template, place.position, place.rotation) as GameObject;
					}
					SetupHumanCompetitorVehicleController((HumanCompetitorSettings) settings[index], vehicleObject);
				}
				else
				{
					vehicleObject = Instantiate(template, place.position, place.rotation) as GameObject;
					SetupAICompetitorVehicleController((AICompetitorSettings) settings[index], vehicleObject);
				}
				PaintVehicle(settings[index], vehicleObject);
				competitor.vehicle = vehicleObject.GetComponent<Vehicle>();
				competitor.controller = vehicleObject.GetComponent<Controller>();
				competitor.controller.enabled = false;
			}

			// A network seat's vehicle is the one the opponent's race instantiates over the network:
			// the vehicle that no seat here has made.
			for (int index = 0; index < settings.Length; ++index)
			{
				if (settings[index] is NetworkCompetitorSettings)
				{
					Vehicle vehicle;
					while ((vehicle = FindUnclaimedVehicle()) == null)
					{
						yield return null;
					}
					PaintVehicle(settings[index], vehicle.gameObject);
					competitors[index].vehicle = vehicle;
					competitors[index].controller = vehicle.gameObject.AddComponent<NetworkController>();
				}
			}
		}

		/// <summary>
		/// The vehicle's body (its renderers tagged "Vehicle Body") gets the material from Resources
		/// that is named by the settings' paint scheme. The sound scheme is only kept in the settings.
		/// </summary>
		private void PaintVehicle(CompetitorSettings competitorSettings, GameObject vehicleObject)
		{
			Material paint = Resources.Load(competitorSettings.vehiclePaintSchemeName) as Material;
			foreach (Renderer part in vehicleObject.GetComponentsInChildren<Renderer>())
			{
				if (part.CompareTag("Vehicle Body"))
				{
					part.material = paint;
				}
			}
		}

		private Vehicle FindUnclaimedVehicle()
		{
			foreach (Vehicle vehicle in Objects.FindObjects<Vehicle>())
			{
				if (!competitors.Exists((Competitor competitor) => competitor.vehicle == vehicle))
				{
					return vehicle;
				}
			}
			return null;
		}

		/// <summary>
		/// Gives the player's vehicle its controller: tilt and the on-screen pedals on a phone, the
		/// keyboard elsewhere. The following camera is set on it.
		/// </summary>
		protected virtual void SetupHumanCompetitorVehicleController(HumanCompetitorSettings competitorSettings, GameObject vehicleObject)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				vehicleObject.AddComponent(GetHandheldControllerType());
			}
			else
			{
				vehicleObject.AddComponent<KeyboardController>();
			}

			SmoothFollowController follow = Objects.FindObject<SmoothFollowController>();
			if (follow != null)
			{
				follow.target = vehicleObject.transform;
			}
		}

		/// <summary>
		/// Gives a computer seat's vehicle its controller, following the track's AI waypoints for
		/// that seat.
		/// </summary>
		protected virtual void SetupAICompetitorVehicleController(AICompetitorSettings competitorSettings, GameObject vehicleObject)
		{
			AIController controller = (AIController) vehicleObject.AddComponent(GetAIControllerType());
			controller.waypoints = track.GetAIWaypoints(Array.IndexOf(Settings.competitorSettings, competitorSettings));
		}

		/// <summary>
		/// The controller that a phone player drives with.
		/// </summary>
		protected virtual Type GetHandheldControllerType()
		{
			return typeof(HandheldController);
		}

		/// <summary>
		/// The controller that drives a computer seat.
		/// </summary>
		protected virtual Type GetAIControllerType()
		{
			return typeof(AIController);
		}

		/// <summary>
		/// Before each lap: the lap's results start clean.
		/// </summary>
		protected virtual IEnumerator PrologueSequence()
		{
			ResetLapResults();
			yield break;
		}

		/// <summary>
		/// The lap starts: the clock runs and every competitor drives.
		/// </summary>
		protected virtual IEnumerator BeginSequence()
		{
			startTime = Time.time;
			EnableCompetitors();
			yield break;
		}

		/// <summary>
		/// The lap is over: every competitor stops driving. After the last lap it is the race's
		/// end, run once: the epilogue, then nothing more of the race runs (its coroutines stop,
		/// a game's own lap end waiting on this one among them, so no epilogue runs twice) but
		/// PostRace.
		/// </summary>
		protected virtual IEnumerator EndSequence()
		{
			DisableCompetitors();
			if (!IsOver || ending)
			{
				yield break;
			}
			ending = true;
			yield return StartCoroutine(EpilogueSequence());
			StopAllCoroutines();
			PostRace();
		}

		protected virtual IEnumerator EpilogueSequence()
		{
			yield break;
		}

		/// <summary>
		/// Called when the race is over, after the last epilogue.
		/// </summary>
		protected virtual void PostRace()
		{
		}

		/// <summary>
		/// Counts a completed lap for the competitor, with the time since the lap began.
		/// </summary>
		public virtual void MarkLap(Competitor competitor)
		{
			LapDetails details = FindCompetitorLapDetails(competitor);
			details.Completed += 1;
			details.TotalTime += Time.time - startTime;
		}

		public LapDetails FindCompetitorLapDetails(Competitor competitor)
		{
			return competitorLapDetails[competitors.IndexOf(competitor)];
		}

		/// <summary>
		/// The competitor whose vehicle the controller drives, or null.
		/// </summary>
		public Competitor LookupCompetitor(Controller controller)
		{
			return competitors.Find((Competitor competitor) => competitor.controller == controller);
		}

		/// <summary>
		/// Puts every vehicle back on its start place, at rest.
		/// </summary>
		public void ResetCompetitorVehicles()
		{
			for (int index = 0; index < competitors.Count; ++index)
			{
				Transform place = track.startPlaces[index];
				competitors[index].vehicle.ResetTo(place.position, place.rotation);
			}
		}

		/// <summary>
		/// Every competitor starts with no laps.
		/// </summary>
		protected virtual void ResetResults()
		{
			competitorLapDetails = new List<LapDetails>();
			foreach (Competitor competitor in competitors)
			{
				competitorLapDetails.Add(new LapDetails());
			}
		}

		protected virtual void ResetLapResults()
		{
		}

		public virtual void DisableCompetitors()
		{
			foreach (Competitor competitor in competitors)
			{
				competitor.controller.enabled = false;
			}
		}

		public virtual void EnableCompetitors()
		{
			foreach (Competitor competitor in competitors)
			{
				competitor.controller.enabled = true;
			}
		}

		/// <summary>
		/// Begins the race again: the race's level is loaded anew.
		/// </summary>
		public void Restart()
		{
			Application.LoadLevel(Application.loadedLevelName);
		}

	}
}
