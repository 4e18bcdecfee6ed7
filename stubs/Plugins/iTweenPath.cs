// Small working replacement for the iTween plug-in's path component (iTweenPath), written from its callers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A path laid out in the scene, as its points in world space.
/// </summary>
public class iTweenPath : MonoBehaviour
{

	public List<Vector3> nodes = new List<Vector3>();

}
