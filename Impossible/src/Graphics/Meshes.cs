using UnityEngine;

namespace Impossible.Graphics
{
	public static class Meshes
	{

		/// <summary>
		/// A flat quad of width by height units, centred on the origin in the XY plane and facing
		/// +z (the side a billboard turns to its camera), with the whole texture mapped on it.
		/// </summary>
		public static Mesh CreateQuad(int width, int height)
		{
			float x = width / 2.0f;
			float y = height / 2.0f;
			Mesh mesh = new Mesh();
			mesh.vertices = new Vector3[] {
				new Vector3(-x, -y, 0), new Vector3(x, -y, 0), new Vector3(x, y, 0), new Vector3(-x, y, 0)
			};
			mesh.uv = new Vector2[] {
				new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1)
			};
			mesh.normals = new Vector3[] {
				Vector3.forward, Vector3.forward, Vector3.forward, Vector3.forward
			};
			// Clockwise as seen from +z.
			mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };
			return mesh;
		}

	}
}
