using Debug = UnityEngine.Debug;
using System;
using UnityEngine;
using Math = System.Math;

/// <summary>
/// Places the throttle and brake pedal graphics on opposite sides of x=0 by pedalOffset. The sides
/// swap between right and left orientation, and z is forced to 0.
/// </summary>
[ExecuteInEditMode] public class MITETORControls : Impossible.Simulation.Vehicles.ThrottleBrakeControls
{
	public Transform throttleGraphic;
 	public Transform brakeGraphic;
	public float pedalOffset;

	// Methods
	public void Start()
	{
		this.UpdateOrientation();
	}

    private void UpdateOrientation()
    {
        switch (this.orientation)
        {
            case Orientation.Right:
                this.throttleGraphic.position = new Vector3(this.pedalOffset, this.throttleGraphic.position.y, 0f);
                this.brakeGraphic.position = new Vector3(-this.pedalOffset, this.brakeGraphic.position.y, 0f);
                break;

            case Orientation.Left:
                this.throttleGraphic.position = new Vector3(-this.pedalOffset, this.throttleGraphic.position.y, 0f);
                this.brakeGraphic.position = new Vector3(this.pedalOffset, this.brakeGraphic.position.y, 0f);
                break;
        }
    }
}
