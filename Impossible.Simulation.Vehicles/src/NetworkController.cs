/*
 * Supplies a vehicle controller whose steering, throttle and brake inputs always read zero.
 */
namespace Impossible.Simulation.Vehicles {
	using UnityEngine;

	public class NetworkController : Controller {
		public override float SteeringInput {
			get { return 0f; }
		}

		public override float ThrottleInput {
			get { return 0f; }
		}

		public override float BrakeInput {
			get { return 0f; }
		}
	}
}
