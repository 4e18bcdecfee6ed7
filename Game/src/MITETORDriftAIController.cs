/*
 * Steers an AI car during a drift. While MITETORDriftController is attached to a turn, it aims for
 * half of the controller's maxInsideAngle; otherwise it leaves steering to the base AIController.
 */
using Impossible;
using Impossible.Simulation.Vehicles;
using UnityEngine;

public class MITETORDriftAIController : AIController
{
	// Fields
	private MITETORDriftController driftController;
	private DriftingTarget driftTarget;

	// Methods
	public virtual void Start()
	{
		this.driftController = base.GetComponent<MITETORDriftController>();
	}

	public override void UpdateSteering(bool immediate)
	{
		if (this.driftController.Attached)
		{
            DriftingTarget target = DriftingTarget.MaximumAngle;
			// Switches to a target of 0 once 75% of the turn's path is done, or when the speed is
			// less than 20 mph above the turn's minimum.
			if ((this.driftController.DriftTurnPercentage > 0.75f) || ((this.driftController.Speed - this.driftController.AttachedTurn.minimumSpeed) < 20f))
			{
				target = DriftingTarget.NoAngle;
			}
			this.SetSteeringForTarget(target);
		}
		else
		{
			base.UpdateSteering(immediate);
		}
	}

	private void SetSteeringForTarget(DriftingTarget target)
	{
		this.driftTarget = target;
		float targetAngle = 0f;
		switch (target)
		{
            case DriftingTarget.MaximumAngle:
                targetAngle = this.driftController.maxInsideAngle / 2f;
                break;

            case DriftingTarget.CurrentAngle:
                targetAngle = this.driftController.DriftAngle;
                break;

            case DriftingTarget.NoAngle:
                targetAngle = 0f;
                break;
		}
		// Steering is the angle error divided by maxInsideAngle, negated for left turns: with
		// maxInsideAngle 85, a target of 42.5 and a drift angle of 20, it is 22.5/85 ≈ 0.26, or
		// -0.26 on a left turn.
		base.steering = (targetAngle - this.driftController.DriftAngle) / this.driftController.maxInsideAngle;
		base.steering *= (this.driftController.AttachedTurn.direction == MITETORDriftTurn.Direction.Left) ? -1f : 1f;
		base.steering = Maths.MirrorUnitClamp(base.steering);
		base.vehicle.Steering = base.steering;
	}

	protected override void Reset()
	{
		// Ends any drift as unclean, which reports it to the race scoring, before the base reset
		// runs.
		this.driftController.DriftEnd(false);
		base.Reset();
	}

	public enum DriftingTarget
	{
		MaximumAngle,
		CurrentAngle,
		NoAngle
	}
}
