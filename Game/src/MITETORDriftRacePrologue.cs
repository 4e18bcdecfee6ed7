/*
 * Holds inspector-set references for the race prologue: a camera parent, an animation time and lap
 * title transforms.
 */
using UnityEngine;

public class MITETORDriftRacePrologue : MonoBehaviour {

public Transform cameraParent;
public float animationTime;
public Transform[] lapTitles;
	
}
