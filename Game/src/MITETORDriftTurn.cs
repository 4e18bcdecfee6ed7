/*
 * A trigger zone for a left or right turn that starts a drift on a rigidbody's
 * MITETORDriftController when the rigidbody enters. It records the bodies inside so a body with
 * several colliders starts the drift only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class MITETORDriftTurn : MonoBehaviour {

	public enum Direction { Left, Right }
	
	public Direction direction;	
	public float maximumSpeed;
	public float minimumSpeed;
	public Transform[] clippingPoints;
    	
	/// <summary>
	/// Rigidbodies inside the trigger; a body is added on its first collider's enter and removed on
	/// any of its colliders' exit.
	/// </summary>
	private List<Rigidbody> current = new List<Rigidbody>();
	
	/// <summary>
	/// Turns on Drift
	/// </summary>
	public void OnTriggerEnter(Collider collider) {
		
		// Colliders without a rigidbody, and those on the Props layer, are ignored.
		if(collider.attachedRigidbody == null || collider.gameObject.layer == LayerMask.NameToLayer("Props"))
			return;
		
		if(current.Contains(collider.attachedRigidbody))
			return;
			
		current.Add(collider.attachedRigidbody);
			
		MITETORDriftController driftController = collider.attachedRigidbody.GetComponent<MITETORDriftController>();
		// The body is recorded even when no drift starts; a drift starts only for an enabled
		// controller that is not already Attached.
		if(driftController != null && driftController.enabled && !driftController.Attached)
			driftController.DriftStart(this);
	}
	
	public void OnTriggerExit(Collider collider) {
	
		if(collider.attachedRigidbody != null)
			current.Remove(collider.attachedRigidbody);
	}
	
}
