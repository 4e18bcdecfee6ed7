/*
 * Turns a dictionary into one string of key-separator-value pairs, joined by a second separator
 * through the list Join extension.
 */
using System.Collections.Generic;
using System.Linq;

namespace Impossible.General
{
	public static class DictionaryExtensions
	{
		public static string Join<K,V>(this IDictionary<K,V> dict ,string keyValueSep, string pairSep)
		{
			var pairStrings = new List<string>();
			foreach (var pair in dict)
			{
				pairStrings.Add(string.Format("{0}{1}{2}", pair.Key.ToString(), keyValueSep, pair.Value));
			}
			// An empty dictionary yields an empty string, and pairs follow the dictionary's
			// enumeration order.
			return pairStrings.Join(pairSep);
		}
	}
}
