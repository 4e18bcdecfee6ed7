using System;

namespace Impossible.Engine
{
	/// <summary>
	/// Typed forms of the engine's object searches (active objects and live assets).
	/// </summary>
	public static class Objects
	{

		/// <summary>
		/// The first object of the type, or null.
		/// </summary>
		public static T FindObject<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
		}

		public static T[] FindObjects<T>() where T : UnityEngine.Object
		{
			UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(typeof(T));
			T[] objects = new T[found.Length];
			for (int i = 0; i < found.Length; i++)
			{
				objects[i] = (T) found[i];
			}
			return objects;
		}

		/// <summary>
		/// The first object of the type; throws when there is none, since the caller cannot go on
		/// without it.
		/// </summary>
		public static T FindRequiredObject<T>() where T : UnityEngine.Object
		{
			T found = FindObject<T>();
			if (found == null)
			{
				throw new InvalidOperationException("required object of type " + typeof(T).Name + " not found");
			}
			return found;
		}

	}
}
