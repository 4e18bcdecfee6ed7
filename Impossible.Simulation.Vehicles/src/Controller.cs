/*
 * Abstract source of driver input that sits on the same GameObject as a Vehicle: subclasses report
 * steering, throttle and brake, and Awake caches that Vehicle for them.
 */
using UnityEngine;

namespace Impossible.Simulation.Vehicles
{
	public abstract class Controller : MonoBehaviour
	{

		abstract public float SteeringInput { get; }
		abstract public float ThrottleInput { get; }
		abstract public float BrakeInput { get; }

		protected Vehicle vehicle;

		public Vehicle Vehicle
		{
			get
			{
				return vehicle;
			}
		}

		/// <summary>
		/// Subclasses that override Awake must call this base version, or vehicle stays null.
		/// </summary>
		public virtual void Awake()
		{
			vehicle = GetComponent<Vehicle>();
		}

		public virtual void Update()
		{

		}

	}
}
