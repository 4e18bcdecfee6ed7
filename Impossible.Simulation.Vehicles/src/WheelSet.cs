/*
 * Left and right wheel of one axle plus the stabilizer bar between them, exposed as a fixed,
 * read-only two-wheel collection so Drivetrain and Vehicle can iterate it with foreach. It turns a
 * steering input into per-wheel angles, fans brake, handbrake and grip out to both wheels, and
 * steps the bar before the wheels. Initialize must run before the other members, since it binds
 * the vehicle the wheels read mass from and records wheel base and track for steering.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Impossible.Simulation.Vehicles
{

	[System.Serializable]
	public class WheelSet : IEnumerable<Wheel>, ICollection<Wheel>, IWheelSet
	{

		public Wheel wheelLeft = new Wheel();
		public Wheel wheelRight = new Wheel();

		public StabilizerBar stabilizerBar;

		protected Vehicle vehicle;

		protected float track;
		protected float wheelBase;

		public float wheelInertia = 2.2f;
		public float brakeFrictionTorqueMax = 4000.0f;
		public float handbrakeFrictionTorqueMax = 0.0f;
		public float frictionTorque = 10.0f;

		public float massFraction = 0.5f;
		public float maximumSteeringAngle = 28;

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new Enumerator(this);
		}

		public void Initialize(Vehicle vehicle)
		{

			this.vehicle = vehicle;

			// The vehicle must be assigned before this, as each wheel reads its mass through
			// Vehicle.
			wheelLeft.Initialize(this);
			wheelRight.Initialize(this);

			stabilizerBar.Initialize(wheelLeft, wheelRight);

			// Reads both axles' centers, so this is the distance between this set and the other.
			wheelBase = vehicle.WheelBase;
			track = Vector3.Distance(wheelLeft.model.position, wheelRight.model.position);
			
		}

		public void Reset()
		{
			wheelLeft.Reset();
			wheelRight.Reset();
		}

		public Vehicle Vehicle
		{
			get
			{
				return vehicle;
			}
		}

		public Vector3 CenterPosition
		{
			get
			{
				return (wheelLeft.Position + wheelRight.Position) * 0.5f;
			}
		}

		public float Steering
		{
			set
			{

				if (value != 0.0f)
				{

					float angle = value * maximumSteeringAngle;
					// The right wheel turns by angle and the left angle comes from wheel base and
					// track, e.g. value 0.5, 28° max, base 2.5 m, track 1.5 m: angle 14°, ybase ≈
					// 4.011 × 2.5 + 1.5 ≈ 11.53, atan2 ≈ 77.77°, left ≈ 12.23°.
					float tan = Mathf.Tan(Mathf.Deg2Rad * (90.0f - angle));

					float ybase = tan * wheelBase + track;

					float radianToRight = Mathf.Atan2(ybase, wheelBase);
					float degreesToRight = 90.0f - radianToRight * Mathf.Rad2Deg;

					if (value < 0.0f)
					{

						wheelRight.SteeringAngle = angle;
						// Left turns come out past 180° and are shifted by 180, e.g. value −0.5
						// gives ybase ≈ −8.53 and left ≈ 163.67 + 180 = 343.67°, that is −16.33°
						// against −14° on the right.
						wheelLeft.SteeringAngle = degreesToRight + 180.0f;

					}
					else
					{

						wheelRight.SteeringAngle = angle;
						wheelLeft.SteeringAngle = degreesToRight;

					}

				}
				else
				{

					// Zero steering also avoids evaluating tan(90°).
					wheelRight.SteeringAngle = 0.0f;
					wheelLeft.SteeringAngle = 0.0f;

				}

			}
		}

		public float Grip
		{
			set
			{
				wheelLeft.grip = value;
				wheelRight.grip = value;
			}
		}

		public float Brake
		{
			set
			{
				wheelLeft.Brake = value;
				wheelRight.Brake = value;
			}
		}

		public float HandBrake
		{
			set
			{
				wheelLeft.HandBrake = value;
				wheelRight.HandBrake = value;
			}
		}

		public void Update()
		{
			wheelLeft.Update();
			wheelRight.Update();
		}

		public void Simulate(float driveTorque, float driveFrictionTorque, float drivetrainInertia)
		{
			// The bar runs first, so each wheel's StabilizerForce comes from the compressions left
			// by the previous step.
			stabilizerBar.Simulate();
			wheelLeft.Simulate(driveTorque, driveFrictionTorque, drivetrainInertia);
			wheelRight.Simulate(driveTorque, driveFrictionTorque, drivetrainInertia);
		}

		public bool IsReadOnly
		{
			get
			{
				return true; // since it doesn't support the following methods
			}
		}

		public int Count
		{
			get
			{
				return 2;
			}
		}

		public bool Contains(Wheel item)
		{
			// Equals without an override is reference identity, so only these two instances match.
			return item.Equals(wheelLeft) || item.Equals(wheelRight);
		}

		public void CopyTo(Wheel[] array, int idx)
		{

			array[idx++] = wheelLeft;
			array[idx++] = wheelRight;

		}

		public IEnumerator<Wheel> GetEnumerator()
		{
			return new Enumerator(this);
		}

		public void Clear()
		{
			throw new System.NotSupportedException();
		}

		public void Add(Wheel item)
		{
			throw new System.NotSupportedException();
		}

		public bool Remove(Wheel item)
		{
			throw new System.NotSupportedException();
		}

		private class Enumerator : IEnumerator<Wheel>
		{

			private WheelSet wheelSet;

			private int index = -1;

			public Enumerator(WheelSet wheelSet)
			{
				this.wheelSet = wheelSet;
			}

			object IEnumerator.Current
			{
				get
				{
					if (index >= wheelSet.Count)
					{
						throw new InvalidOperationException();
					}
					// Index 0 yields the left wheel and any other index the right.
					return index == 0 ? wheelSet.wheelLeft : wheelSet.wheelRight;
				}
			}

			public Wheel Current
			{
				get
				{
					if (index >= wheelSet.Count)
					{
						throw new InvalidOperationException();
					}
					return index == 0 ? wheelSet.wheelLeft : wheelSet.wheelRight;
				}
			}

			public void Reset()
			{
				index = -1;
			}

			public bool MoveNext()
			{
				if (++index < wheelSet.Count)
				{
					return true;
				}
				else
				{
					// Rewinds after the end, so the same enumerator can be iterated again without
					// calling Reset.
					index = -1;
					return false;
				}
			}

			public void Dispose()
			{

			}

		}

	}

}
