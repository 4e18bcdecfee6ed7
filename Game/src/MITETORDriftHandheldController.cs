/*
 * After the base class sets throttle and brake from input, it turns any foot-brake input into full
 * handbrake with zero brake whenever the gear is not reverse (-1).
 */
using Impossible;
using Impossible.Simulation.Vehicles;
using UnityEngine;

public class MITETORDriftHandheldController : HandheldController
{
	protected override void UpdateThrottleBrake(bool throttleInput, bool brakeInput, bool handBrakeInput, bool tractionControlOverride)
	{
		base.UpdateThrottleBrake(throttleInput, brakeInput, handBrakeInput, tractionControlOverride);
		if ((base.vehicle.drivetrain.Gear != -1) && (base.vehicle.Brake > 0f))
		{
			base.vehicle.Brake = 0f;
			base.vehicle.HandBrake = 1f;
		}
	}
}
