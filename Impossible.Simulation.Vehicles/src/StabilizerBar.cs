using UnityEngine;

namespace Impossible.Simulation.Vehicles
{
	[System.Serializable]
	public class StabilizerBar
	{

		private Wheel wheel1;
		private Wheel wheel2;

		public float coefficient = 10000.0f;

		public StabilizerBar()
		{

		}

		public void Initialize(Wheel wheel1, Wheel wheel2)
		{

			this.wheel1 = wheel1;
			this.wheel2 = wheel2;

		}

		public void Simulate()
		{

			// Compressions of 0.6 and 0.2 with 10000 give +4000 N at wheel1 and −4000 N at wheel2,
			// added to each wheel's suspension force, so the bar resists roll.
			float transferForce = (wheel1.shockAbsorber.Compression - wheel2.shockAbsorber.Compression) * coefficient;

			wheel1.StabilizerForce = transferForce;
			wheel2.StabilizerForce = -transferForce;

		}

	}

}
