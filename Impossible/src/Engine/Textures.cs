using System.IO;
using UnityEngine;

namespace Impossible.Engine
{
	/// <summary>
	/// Images loaded from the data files by name.
	/// </summary>
	public static class Textures
	{

		/// <summary>
		/// Size of the blank texture that stands in for a missing image.
		/// </summary>
		private const int PlaceholderSize = 256;

		/// <summary>
		/// Starts loading the named image (found through VirtualFile). A missing image gives a blank
		/// placeholder texture of the same name.
		/// </summary>
		public static LoadRequest Load(string file)
		{
			return new LoadRequest(file);
		}

		/// <summary>
		/// One image being loaded: yield Wait() in a coroutine, then read Texture.
		/// </summary>
		public class LoadRequest
		{

			private Texture2D texture;

			internal LoadRequest(string file)
			{
				string path = VirtualFile.Resolve(file);
				if (path == null)
				{
					texture = new Texture2D(PlaceholderSize, PlaceholderSize);
				}
				else
				{
					texture = new Texture2D(2, 2);
					texture.LoadImage(File.ReadAllBytes(path));
				}
				texture.name = file;
			}

			/// <summary>
			/// The image is read when the request is made, so the coroutine that yields this only
			/// waits for the next frame.
			/// </summary>
			public object Wait()
			{
				return null;
			}

			public Texture2D Texture
			{
				get { return texture; }
			}

		}

	}
}
