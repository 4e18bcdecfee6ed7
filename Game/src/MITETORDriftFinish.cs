/*
 * Acts as a finish trigger: when a collider tagged "Vehicle Body" enters, it looks up the
 * competitor for that body's vehicle Controller and records a lap with MITETORDriftRace.
 */
using Impossible;
using Impossible.Engine;
using Impossible.Simulation.Vehicles;
using UnityEngine;
public class MITETORDriftFinish : MonoBehaviour
{
	// Fields
	private MITETORDriftRace race;

	// Methods
	public void Start()
	{
		this.race = Objects.FindRequiredObject<MITETORDriftRace>();
	}

	public void OnTriggerEnter(Collider collider)
	{
		if (collider.CompareTag("Vehicle Body"))
		{
			this.race.MarkLap(this.race.LookupCompetitor(collider.attachedRigidbody.GetComponent<Impossible.Simulation.Vehicles.Controller>()));
		}
	}
}
