namespace Impossible.Debug
{
	/// <summary>
	/// Log lines by severity, written to the engine's log.
	/// </summary>
	public static class Logs
	{

		public static void Info(string message)
		{
			UnityEngine.Debug.Log(message);
		}

		public static void Warn(string message)
		{
			UnityEngine.Debug.LogWarning(message);
		}

		public static void Error(string message)
		{
			UnityEngine.Debug.LogError(message);
		}

	}
}
