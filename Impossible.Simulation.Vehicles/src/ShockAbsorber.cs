/*
 * Spring and damper for one wheel: compression is a fraction of travel, spring force rises
 * linearly to maxSpringForce at full compression, and the damper subtracts rodVelocity times
 * damping.
 */
using UnityEngine;

namespace Impossible.Simulation.Vehicles
{

	[System.Serializable]
	public class ShockAbsorber
	{
		
		public float travel = 0.2f;
		public float damping = 5000.0f;

		private float compression;
		private float maxSpringForce;
		private float rodVelocity;

		public void Initialize(float maxSpringForce)
		{
			this.maxSpringForce = maxSpringForce;
		}
		
		public float Damping
		{
			get
			{ 
				return damping; 
			}
			set
			{ 
				damping = value; 
			}
		}
		
		public float RodVelocity
		{
			get
			{ 
				return rodVelocity; 
			}
			set
			{
				rodVelocity = value; 
			}
		}
		
		public float Compression
		{ 
			get
			{
				return compression; 
			}
			set
			{
				compression = Maths.UnitClamp(value); 
			}
		}
		
		public float MaxSpringForce
		{
			get
			{ 
				return maxSpringForce; 
			}
		}
		
		public float SpringForce
		{
			get
			{
				return compression * maxSpringForce;
			}
		}
		
		public float DamperForce
		{ 
			get
			{ 
				return rodVelocity * damping; 
			}
		}
		
		public float Force
		{
			get
			{ 
				// E.g. compression 0.5 with a 10000 N maximum, and rod velocity 0.1 m/s at damping
				// 5000, gives 5000 − 500 = 4500 N.
				return SpringForce - DamperForce; 
			}
		}

	}

}
