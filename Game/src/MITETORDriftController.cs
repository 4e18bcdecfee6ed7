/*
 * Holds a car in a drift through a turn. DriftStart spawns an anchor that moves along a path
 * blended from the turn's two iTweenPath lines and ties it to the car's rigidbody with a
 * ConfigurableJoint. Each LateUpdate, the joint's drives pull the car along and its target
 * rotation follows accumulated steering. The same pass fails the drift on a bad angle or speed, or
 * completes it near the path's end. Results go out by SendMessage, reaching every component on
 * this GameObject, including this one, whose handlers call DriftEnd.
 */
using Impossible;
using Impossible.Engine;
using Impossible.Simulation;
using Impossible.Simulation.Vehicles;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MITETORDriftController : MonoBehaviour
{
	// Fields
	private float angularVelocity;
	/// <summary>
	/// Target yaw in degrees for the joint, integrated from steering input and capped at 170.
	/// </summary>
	private float angle;
	private Controller masterController;
	private MITETORDriftTurn turn;
	private GameObject anchor;
	private MITETORDriftRace race;
	/// <summary>
	/// Largest drift angle allowed while the car points to the side opposite the turn direction.
	/// </summary>
	public float maxOutsideAngle = 25f;
	/// <summary>
	/// Largest drift angle allowed in either direction.
	/// </summary>
	public float maxInsideAngle = 85f;
	public float driftAcceleration = 0.05f;
	public float driftDeceleration = 0.1f;
	public float positionDriveSpring = 1f;
	public float positionDriveDamper = 40000f;
	public float rotationDriveSpring = 30000f;
	public float rotationDriveDamper = 10000f;
	/// <summary>
	/// Maximum change per LateUpdate of each joint drive's spring and damper toward its target; the
	/// step is per frame and not scaled by time.
	/// </summary>
	public float forceSmooth = 2000f;
	/// <summary>
	/// Degrees per second of target yaw per unit of steering input.
	/// </summary>
	public float angularAcceleration = 120f;

	// Methods
	public void Awake()
	{
		this.race = Objects.FindRequiredObject<MITETORDriftRace>();
	}

	public void OnEnable()
	{
		this.masterController = base.GetComponent<Impossible.Simulation.Vehicles.Controller>();
	}

	public void OnDisable()
	{
		// Disabling mid-drift fails it with an empty reason, for which the HUD shows nothing.
		if (this.Attached)
		{
			this.FireDriftFail(string.Empty);
		}
	}

    /// <summary>
    /// Both the turn and the anchor must be set; DriftEnd clears both.
    /// </summary>
    public bool Attached
    {
        get
        {
            return ((this.turn != null) && (this.anchor != null));
        }
    }

    public MITETORDriftTurn AttachedTurn
    {
        get
        {
            return this.turn;
        }
    }

    public float Speed
    {
        get
        {
            return Maths.MPSToMPH(base.rigidbody.velocity.magnitude);
        }
    }
    
    /// <summary>
    /// Unsigned angle in degrees, 0 to 180, between the anchor's heading and the car's. It reads
    /// the anchor, so use it only while Attached.
    /// </summary>
    public float DriftAngle
    {
        get
        {
            return Vector3.Angle(this.anchor.transform.forward, base.transform.forward);
        }
    }
    
    public float DriftDirection
    {
        get
        {
            // Mathf.Sign gives 1 for zero, so the result is only 1 or -1, with -1 when the car's
            // nose points to the anchor's left.
            return Mathf.Sign(this.anchor.transform.InverseTransformDirection(base.transform.forward).x);
        }
    }
    
    /// <summary>
    /// Progress from 0 to 1 of the anchor's iTween along the path, or 0 when there is no anchor or
    /// tween.
    /// </summary>
    public float DriftTurnPercentage
    {
        get
        {
            if (this.anchor == null)
            {
                return 0f;
            }
            iTween tween = this.anchor.GetComponent<iTween>();
            if (tween == null)
            {
                return 0f;
            }
            return tween.Percentage;
        }
    }

	public void LateUpdate()
	{
		if ((this.masterController == null) || !this.Attached)
		{
			return;
		}
		float driftAngle = this.DriftAngle;
		float driftDirection = this.DriftDirection;
		// For example, a steering input of 0.5 with angularAcceleration 120 and a 0.02 s frame
		// adds 1.2 degrees.
		this.angularVelocity = this.masterController.SteeringInput * this.angularAcceleration;
		this.angle += this.angularVelocity * Time.deltaTime;
		this.angle = Mathf.Min(this.angle, 170f);
		ConfigurableJoint joint = this.anchor.GetComponent<ConfigurableJoint>();
		JointDrive xDrive = joint.xDrive;
		// The drives ease from the anchor prefab's values toward the configured ones by at most
		// forceSmooth per frame.
		xDrive.positionSpring = Mathf.MoveTowards(xDrive.positionSpring, this.positionDriveSpring, this.forceSmooth);
		xDrive.positionDamper = Mathf.MoveTowards(xDrive.positionDamper, this.positionDriveDamper, this.forceSmooth);
		JointDrive zDrive = joint.zDrive;
		zDrive.positionSpring = Mathf.MoveTowards(zDrive.positionSpring, this.positionDriveSpring, this.forceSmooth);
		zDrive.positionDamper = Mathf.MoveTowards(zDrive.positionDamper, this.positionDriveDamper, this.forceSmooth);
		JointDrive angularYZDrive = joint.angularYZDrive;
		angularYZDrive.positionSpring = Mathf.MoveTowards(angularYZDrive.positionSpring, this.rotationDriveSpring, this.forceSmooth);
		angularYZDrive.positionDamper = Mathf.MoveTowards(angularYZDrive.positionDamper, this.rotationDriveDamper, this.forceSmooth);
		joint.xDrive = xDrive;
		joint.zDrive = zDrive;
		joint.angularYZDrive = angularYZDrive;
		joint.targetRotation = Quaternion.Euler(0f, this.angle, 0f);
		// Left turns are -1, to compare with DriftDirection. Pointing against the turn fails past
		// maxOutsideAngle; any direction fails past maxInsideAngle.
		float turnDirection = (this.turn.direction == MITETORDriftTurn.Direction.Left) ? -1f : 1f;
		if ((turnDirection != driftDirection) && (driftAngle > this.maxOutsideAngle))
		{
			this.FireDriftFail("angle");
		}
		else if (driftAngle > this.maxInsideAngle)
		{
			this.FireDriftFail("angle");
		}
		else
		{
			float speed = Maths.MPSToMPH(base.rigidbody.velocity.magnitude);
			// Speed is checked in mph against the turn's limits, with both limits themselves
			// allowed.
			if ((speed > this.turn.maximumSpeed) || (speed < this.turn.minimumSpeed))
			{
				this.FireDriftFail("speed");
			}
			else
			{
				iTween tween = this.anchor.GetComponent<iTween>();
				// Past 98% of the path, the drift counts as complete.
				if (tween.Percentage > 0.98f)
				{
					this.FireDriftComplete();
				}
				else
				{
					float timeStretch = 0f;
					if (driftAngle == driftDirection)
					{
						timeStretch += (this.driftAcceleration * this.masterController.ThrottleInput) * Time.deltaTime;
					}
					// Stretching the tween's total time slows the anchor. A drift angle of 25 with
					// maxOutsideAngle 25, driftDeceleration 0.1 and a 0.02 s frame gives 0.002, so
					// TotalTime grows by 0.2%.
					timeStretch += (this.driftDeceleration * Mathf.Abs(driftAngle / this.maxOutsideAngle)) * Time.deltaTime;
					tween.TotalTime *= 1f + timeStretch;
				}
			}
		}
	}

	/// <summary>
	/// The path's first point is the car's position, so the anchor spawns on the car, facing the
	/// point 0.1% along the path. The tween moves the anchor at the car's current speed in metres
	/// per second with linear easing. angle starts at the signed drift angle so the joint does not
	/// snap on the first frame.
	/// </summary>
	public void DriftStart(MITETORDriftTurn turn)
	{
		this.turn = turn;
		this.angularVelocity = 0f;
		List<Vector3> path = this.CreateDriftPath(turn);
		// The "Drift Anchor" resource must contain a ConfigurableJoint; the instance is parented
		// to the turn.
		this.anchor = UnityEngine.Object.Instantiate(Resources.Load("Drift Anchor"), path[0], Quaternion.identity) as GameObject;
		this.anchor.transform.parent = turn.transform;
		this.anchor.transform.position = path[0];
		this.anchor.transform.forward = (iTween.PointOnPath(path.ToArray(), 0.001f) - path[0]).normalized;
		ConfigurableJoint joint = this.anchor.GetComponent<ConfigurableJoint>();
		joint.connectedBody = base.rigidbody;
		joint.targetRotation = Quaternion.Euler(0f, Vector3.Angle(this.anchor.transform.forward, base.transform.forward), 0f);
		this.angularVelocity = base.rigidbody.angularVelocity.y * Mathf.Rad2Deg;
		iTween.MoveTo(this.anchor, iTween.Hash(
			"path", path.ToArray(), 
			"speed", base.rigidbody.velocity.magnitude, 
			"easetype", iTween.EaseType.linear, 
			"orienttopath", true, 
			"movetopath", false
			));
		this.angle = this.DriftAngle * this.DriftDirection;
		this.anchor.GetComponent<ConfigurableJoint>().targetRotation = Quaternion.Euler(0f, this.angle, 0f);
		this.race.ScoringStart(this);
	}

	private void FireDriftComplete()
	{
		base.SendMessage("DriftComplete");
	}

	/// <summary>
	/// Dispatches to every DriftFail method on this GameObject, so this class ends the drift and
	/// the HUD controller shows the reason.
	/// </summary>
	private void FireDriftFail(string reason)
	{
		base.SendMessage("DriftFail", reason);
	}

	private void DriftComplete()
	{
		this.DriftEnd(true);
	}

	private void DriftFail(string reason)
	{
		this.DriftEnd(false);
	}

	/// <summary>
	/// Reports the result to the race before destroying the anchor. Clearing turn and anchor makes
	/// Attached false, so later frames do nothing.
	/// </summary>
	public void DriftEnd(bool clean)
	{
		this.race.ScoringFinish(this, clean);
		UnityEngine.Object.Destroy(this.anchor);
		this.anchor = null;
		this.turn = null;
	}

	public void OnCollisionEnter(Collision collision)
	{
		// Any collision during a drift fails it.
		if (this.Attached)
		{
			this.FireDriftFail("collision");
		}
	}

	public void OnDrawGizmos()
	{
		if (!this.Attached)
		{
			return;
		}
		Gizmos.DrawCube(this.anchor.transform.position, Vector3.one * 0.25f);
		Gizmos.DrawLine(this.anchor.transform.position, base.rigidbody.position);
    }

    private List<Vector3> CreateDriftPath(MITETORDriftTurn turn)
    {
        // Only the first two iTweenPath components are used, and fewer than two throws. The car's
        // position picks weights along the segment between the two lines' first nodes, and the
        // paths are blended with those weights.
        iTweenPath[] lineTweens = turn.GetComponents<iTweenPath>();
        if (lineTweens.Length < 2)
        {
            throw new InvalidOperationException("drift turn must have two drift lines (iTweenPath objects)");
        }
        float firstLineWeight;
        float secondLineWeight;
        Lines.NearestPercentagesOnLine(lineTweens[0].nodes[0], lineTweens[1].nodes[0], base.transform.position, out firstLineWeight, out secondLineWeight);
        IList<Vector3> path = Pathways.Average(lineTweens[0].nodes, firstLineWeight, lineTweens[1].nodes, secondLineWeight);
        // Replacing the first node makes the drift begin exactly at the car.
        path[0] = base.transform.position;
        return new List<Vector3>(path);
    }
}
