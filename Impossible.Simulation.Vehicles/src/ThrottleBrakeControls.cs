/*
 * Holds the throttle and brake touchpads that HandheldController reads, plus an orientation
 * setting.
 */
using UnityEngine;
using Impossible.Input;

namespace Impossible.Simulation.Vehicles {
public class ThrottleBrakeControls:MonoBehaviour {
#region Types
public enum Orientation {
	Right,
	Left
}
#endregion
#region Inspector
public Orientation orientation = Orientation.Right;
public Touchpad throttle;
public Touchpad brake;
#endregion
}
}
