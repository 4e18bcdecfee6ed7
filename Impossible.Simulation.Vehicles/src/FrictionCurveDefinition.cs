/*
 * Inspector-editable friction parameters converted into Unity's WheelFrictionCurve.
 */
using UnityEngine;

namespace Impossible.Simulation.Vehicles
{
	[System.Serializable]
	public class FrictionCurveDefinition
	{

		public float extremumSlip = 1.0f;
		public float extremumValue = 20000.0f;
		public float asymptoteSlip = 2.0f;
		public float asymptoteValue = 10000.0f;
		public float stiffness = 1.0f;

		/// <summary>
		/// Builds a new struct on each read, so changing the returned curve does not change these
		/// fields.
		/// </summary>
		public WheelFrictionCurve WheelFrictionCurve
		{
			get
			{

				WheelFrictionCurve curve = new WheelFrictionCurve();

				curve.extremumSlip = extremumSlip;
				curve.extremumValue = extremumValue;
				curve.asymptoteSlip = asymptoteSlip;
				curve.asymptoteValue = asymptoteValue;
				curve.stiffness = stiffness;
				
				return curve;

			}
		}

	}

}
