using System.IO;

namespace Impossible.Engine
{
	/// <summary>
	/// Whole-file text reads and writes.
	/// </summary>
	public static class Files
	{

		/// <summary>
		/// The file's text, or null when there is no path, no file or the file cannot be read, so
		/// callers test the result with string.IsNullOrEmpty.
		/// </summary>
		public static string ReadString(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return null;
			}
			try
			{
				return File.ReadAllText(path);
			}
			catch (IOException)
			{
				return null;
			}
			catch (System.UnauthorizedAccessException)
			{
				return null;
			}
		}

		/// <summary>
		/// Replaces the file's contents with text, creating the file if needed.
		/// </summary>
		public static void WriteString(string path, string text)
		{
			File.WriteAllText(path, text);
		}

	}
}
