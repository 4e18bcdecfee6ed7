using UnityEngine;

namespace Impossible.Simulation.Vehicles
{
	public class LongitudinalFrictionCurve : FrictionCurve
	{

		// mu = F * D * sin (C * arctan (B * slip (t) * (1 - E) + E * arctan (B * slip (t)))

		// B (stiffness factor) = (C * D * Bcd) / E
		// Bcd = (coeff1 * Fz + coeff2) * e^(-coeff3 * Fz) / coeff0
		
		// C (shape factor) = coeff0
		
		// D (peak value (friction)) = coeff1 * Fz + coeff2
		
		// E (curvature factor) = coeff6 * Fz^2 + coeff7 * Fz + coeff8
		
		// Sh (horizontal shift) = coeff9 * Fz + coeff10
		// Sv (vertical shift) = 0

		// all coefficients are for normalized wheel slip but as we don't do it, we require the coefficients to be in SI units

		private float[] coeffs = {
			
			1.0f, -60.0f, 1588.0f, 0.0f, 229.0f, 0.0f, 0.0f, 0.0f, -10.0f, 0.0f, 0.0f
			
		};

		public override float Evaluate(float force, float slipRatio)
		{

			// Newtons to kilonewtons and slip ratio to percent: 4000 N becomes 4, slip 0.05
			// becomes 5.
			force *= 0.001f;
			slipRatio *= 100.0f;

			// equation is in km without normalization of both force and slip ratio
			// to scale the equation we're moving coefficient by 1000 or 100 so we can use our SI internal units

			float D = coeffs[1] * force + coeffs[2];
			// At 4 kN, D = −60 · 4 + 1588 = 1348 and the scale is 1348 · 4 = 5392.
			float mu = D * force; // coefficient of friction
			
			// With these coefficients this is 229 / 1348 ≈ 0.17 at 4 kN, and E below is a constant
			// −10.
			float Bcd = (coeffs[3] * force + coeffs[4]) * Mathf.Exp(-coeffs[5] * force) / (coeffs[0] * D);

			float startX = slipRatio + coeffs[9] * force + coeffs[10];
			float E = coeffs[6] * force * force + coeffs[7] * force + coeffs[8];
			
			float friction = mu *
				Mathf.Sin(coeffs[0] * Mathf.Atan(startX * Bcd + E * (Mathf.Atan(startX * Bcd) - startX * Bcd)));

			return friction;

		}

	}

}
