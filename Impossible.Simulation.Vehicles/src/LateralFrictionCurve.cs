using UnityEngine;

namespace Impossible.Simulation.Vehicles
{
	public class LateralFrictionCurve : FrictionCurve
	{

		// mu = F * D * sin (C * arctan(B * slip (t) * (1 - E) + E * arctan (B * slip (t)))

		// B (stiffness factor) = (Fz * a3 * sin(a4 * arctan(Fz/a2))) / C * D
		// C (shape factor) = a0

		// D (peak value or friction) = a1 * Fz^2 + a2 * Fz
		
		// E (curvature factor) = a6 * Fz + a7
		
		// F (normalized vertical load) = dFz / dFzo
		// dFz (increase of load on tire) = (ddF - ddFzo) / ddFzo
		
		// Sh (horizontal shift) = a9 * Fz + a10 * Sv (0)
		// Sv (vertical shift) = a12 * Fz + a13

		// all coefficients are for normalized wheel slip but as we don't do it, we require the coefficients to be in SI units

		// !!! this closely resembles the Pacejka equations but may produce wrong result with the supplied coefficients
		// this probably requires modification to the longitudinal curve too

		private float[] coeffs = {

			1.0f, -60.0f, 1688.0f, 4140.0f, 6.026f, 0.0f, -0.3589f, 1.0f, 0.0f, -0.006111f, -0.03244f, 0.0f, 0.0f, 0.0f, 0.0f

		};

		public override float Evaluate(float force, float slipAngle)
		{

			force *= 0.001f;
			// Radians to degrees.
			slipAngle *= Mathf.Rad2Deg;

			// equation is in km without normalization of both force and slip ratio
			// to scale the equation we're moving coefficient by 1000 or 100 so we can use our SI internal units
			
			float D = coeffs[1] * force + coeffs[2];
			// At 4 kN, D = 1448 and the scale is 5792.
			float mu = D * force; // coefficient of friction
			
			// At 4 kN this is 4140 · sin(2 · atan(4 / 6.026)) / 5792 ≈ 0.66; zero load gives 0 /
			// 0.
			float Bcd = coeffs[3] * Mathf.Sin(2.0f * Mathf.Atan(force / coeffs[4])) / (coeffs[0] * D * force);
			
			// About −0.057° of horizontal shift at 4 kN.
			float startX = slipAngle + coeffs[9] * force + coeffs[10];
			// At 4 kN, E = 1 − 0.3589 · 4 ≈ −0.44.
			float E = coeffs[6] * force + coeffs[7];

			// Zero with these coefficients.
			float Sv = coeffs[12] * force + coeffs[13];
			
			float friction = mu *
				Mathf.Sin(coeffs[0] * Mathf.Atan(startX * Bcd + E * (Mathf.Atan(startX * Bcd) - startX * Bcd))) + Sv;

			return friction;
			
		}

	}

}
