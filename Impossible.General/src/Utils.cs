/*
 * Exchanges the values of two bool variables in place through their references.
 */
using UnityEngine;

namespace Impossible.General
{
	public static class Utils
	{
		public static void Swap(ref bool a, ref bool b)
		{
			bool temp = a;
			a = b;
			b = temp;
		}
	}
}
