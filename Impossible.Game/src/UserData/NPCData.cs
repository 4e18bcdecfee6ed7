/*
 * Keeps a computer-controlled opponent's attributes keyed by code; the dictionary stays null until
 * Reset runs.
 */
using System.Collections.Generic;

namespace Impossible.Game.UserData
{
	/// <summary>
	/// A computer-controlled opponent's attributes.
	/// </summary>
	public class NPCData
	{

		public Dictionary<string, DataAttribute> attributes;

		public virtual void Reset()
		{
			// A new dictionary replaces the old one, so anything still holding the old one keeps
			// its entries.
			attributes = new Dictionary<string, DataAttribute>();
		}

	}
}
