using UnityEngine;

namespace Impossible.Simulation.Vehicles
{

	public abstract class FrictionCurve
	{

		private float maxima;

		public FrictionCurve()
		{
			// Works because C# runs subclass field initializers, including coeffs, before this
			// base constructor.
			maxima = FindMaxima();
		}

		public float Maxima
		{
			get
			{
				return maxima;
			}
		}

		public float EvaluateUnit(float force, float slip)
		{
			// Slip is given in units of the peak, so 1.0 evaluates at the peak.
			return Evaluate(force, slip * maxima);
		}

		public abstract float Evaluate(float force, float slip);

		private float FindMaxima()
		{

			// we use numerical methods to approximate global maxima
			// since we know the value can never go below zero on either axis
			// and we know the function is unimodal (single global maxima)
			// we can use exhaustive search to find global maxima (:D)

			float maxValue = 0.0f;
			// Steps of 0.001 at a fixed 4000 N load, stopping at the first non-rising sample;
			// Maxima does not vary with load.
			float value = 0.001f;

			while (true)
			{

				// worst value we can hit is 4000 (atm)
				// we cannot pick zero as we hit singularity
				float currentValue = Evaluate(4000, value);

				if (maxValue < currentValue)
				{
					maxValue = currentValue;
				}
				else
				{
					return value - 0.001f;
				}

				value += 0.001f;

			}

		}

	}

}
