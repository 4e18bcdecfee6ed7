/*
 * Reports whether a string is null or has zero length.
 */
namespace Impossible.General
{
	public static class Strings
	{
		public static bool IsNullOrEmpty(string val)
		{
			return val == null || val.Length == 0;
		}
	}
}
