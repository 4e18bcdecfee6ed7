using UnityEngine;

namespace Impossible.Simulation.Vehicles.Effects {
/// <summary>
/// Keeps the skid-mark sections that every vehicle's Skidmarks lays, in a ring of maxMarks (the
/// oldest is reused first), and builds them into the mesh of this object's MeshFilter: one quad
/// from each section back to the section its line came from, faded by intensity.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class SkidmarksManager:MonoBehaviour {
#region Types
private struct Section {
	public Vector3 position;
	public Vector3 normal;
	public Vector3 left; //the mark's edges here
	public Vector3 right;
	public float intensity;
	public int lastIndex; //the section this one continues, -1 at the start of a line
	//the previous section's edges and intensity, copied when laid, so the quad stays whole after that section is reused
	public Vector3 lastLeft;
	public Vector3 lastRight;
	public float lastIntensity;
}
#endregion
#region Inspector
public int maxMarks = 1024;
public float markWidth = 0.275f;
public float groundOffset = 0.02f; //lifts the marks off the ground they lie on
public float minDistance = 0.1f; //a line gets a new section only this far from its last one
#endregion
#region Fields
private Section[] sections;
private int laid; //sections laid so far; the next one goes to laid % maxMarks
private Mesh mesh;
private bool updated;
#endregion
#region Methods
public void Awake() {
	sections = new Section[maxMarks];
	mesh = new Mesh();
	GetComponent<MeshFilter>().mesh = mesh;
}
#endregion
#region Extern Methods
/// <summary>
/// Lays a section at point (on ground with that normal) and returns its index. lastIndex -1
/// starts a new line, which shows from its second section on; otherwise the line is continued
/// from section lastIndex. A point closer than minDistance to that section lays nothing and
/// returns lastIndex, so the line goes on from there.
/// </summary>
public int AddSkidMark(Vector3 point, Vector3 normal, float intensity, int lastIndex) {
	Section section = new Section();
	section.position = point + normal * groundOffset;
	section.normal = normal;
	section.intensity = Mathf.Clamp01(intensity);
	section.lastIndex = lastIndex;

	if (lastIndex != -1) {
		Section last = sections[lastIndex];
		Vector3 direction = section.position - last.position;
		if (direction.sqrMagnitude < minDistance * minDistance)
			return lastIndex;

		// Cross(forward, up) points left in the engine's left-handed space.
		Vector3 side = Vector3.Cross(direction, normal).normalized * (markWidth * 0.5f);
		section.left = section.position + side;
		section.right = section.position - side;

		// A line's first section takes its edges from the line's first step.
		if (last.lastIndex == -1) {
			last.left = last.position + side;
			last.right = last.position - side;
			sections[lastIndex] = last;
		}
		section.lastLeft = last.left;
		section.lastRight = last.right;
		section.lastIntensity = last.intensity;
	}

	int index = laid % maxMarks;
	sections[index] = section;
	laid++;
	updated = true;
	return index;
}

public void LateUpdate() {
	if (!updated)
		return;
	updated = false;

	Vector3[] vertices = new Vector3[maxMarks * 4];
	Vector3[] normals = new Vector3[maxMarks * 4];
	Color[] colors = new Color[maxMarks * 4];
	Vector2[] uvs = new Vector2[maxMarks * 4];
	int[] triangles = new int[maxMarks * 6];

	for (int i = 0; i < Mathf.Min(laid, maxMarks); i++) {
		Section section = sections[i];
		// A line's start has no quad; its vertices stay at the origin and its triangles are empty.
		if (section.lastIndex == -1)
			continue;

		int v = i * 4;
		vertices[v + 0] = section.lastLeft;
		vertices[v + 1] = section.lastRight;
		vertices[v + 2] = section.left;
		vertices[v + 3] = section.right;
		for (int j = 0; j < 4; j++)
			normals[v + j] = section.normal;
		colors[v + 0] = colors[v + 1] = new Color(0, 0, 0, section.lastIntensity);
		colors[v + 2] = colors[v + 3] = new Color(0, 0, 0, section.intensity);
		uvs[v + 0] = new Vector2(0, 0);
		uvs[v + 1] = new Vector2(1, 0);
		uvs[v + 2] = new Vector2(0, 1);
		uvs[v + 3] = new Vector2(1, 1);

		// Clockwise seen from above.
		int t = i * 6;
		triangles[t + 0] = v + 0;
		triangles[t + 1] = v + 2;
		triangles[t + 2] = v + 1;
		triangles[t + 3] = v + 2;
		triangles[t + 4] = v + 3;
		triangles[t + 5] = v + 1;
	}

	mesh.vertices = vertices;
	mesh.normals = normals;
	mesh.colors = colors;
	mesh.uv = uvs;
	mesh.triangles = triangles;
}
#endregion
}
}
