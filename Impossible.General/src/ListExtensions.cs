/*
 * Joins the ToString form of each list element with a separator, in index order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Impossible.General
{
	public static class ListExtensions
	{
		public static string Join<T>(this IList<T> list, string separator)
		{
			var words = new string[list.Count];
			for (var i = 0; i < list.Count; i++)
			{
				// A null element throws here, because ToString is called on it.
				words[i] = list[i].ToString();
			}
			return string.Join(separator, words);
		}
	}
}
