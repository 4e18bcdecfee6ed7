using UnityEngine;

namespace Impossible.Simulation.Vehicles.Effects {
public class Skidmarks:MonoBehaviour {
#region Inspector
#endregion
#region Fields
private SkidmarksManager manager;
private Vehicle vehicle;
private int[] skidmarkWheelMap; //maps from wheel to the skidmark its been previously drawing
#endregion
#region Methods
public void Start() {
	manager = GameObject.FindObjectOfType(typeof(SkidmarksManager)) as SkidmarksManager;
	vehicle = gameObject.GetComponent<Vehicle>();

	// One slot per wheel, in the order FixedUpdate passes them: front left, front right, rear
	// left, rear right.
	skidmarkWheelMap = new int[4] ;
	for(int i=0;i<skidmarkWheelMap.Length;i++)
		skidmarkWheelMap[i] = -1; //default to no skidmarks
	//we store this cause we want to draw continuous lines, instead of one skidmark per physics update
}
#endregion
#region Extern Methods
public void FixedUpdate () {
	LaySkidmark(vehicle.frontWheelSet.wheelLeft, 0);
	LaySkidmark(vehicle.frontWheelSet.wheelRight, 1);
	LaySkidmark(vehicle.rearWheelSet.wheelLeft, 2);
	LaySkidmark(vehicle.rearWheelSet.wheelRight, 3);
}
#endregion
#region Auxiliary Methods
private void LaySkidmark(Wheel wheel, int idx) {
	// Marks start above a slip ratio of 0.2. The excess is the intensity, so a slip of 0.5 lays a
	// mark of 0.3.
	if (Mathf.Abs(wheel.SlipRatio) > 0.2) {
		RaycastHit hit = wheel.LastHit;
		skidmarkWheelMap[idx] = manager.AddSkidMark(hit.point, hit.normal, Mathf.Abs(wheel.SlipRatio) - 0.2f, skidmarkWheelMap[idx]);
	} else {
		// -1 breaks the line, so the next skid on this wheel starts a new mark.
		skidmarkWheelMap[idx] = -1;
	}
}
#endregion
}
}
