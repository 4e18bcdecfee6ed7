/*
 * Holds the scene references to the drift HUD's score labels and graphics, which
 * MITETORDriftHUDController updates every frame.
 */
using Impossible;
using UnityEngine;

public class MITETORDriftHUD : MonoBehaviour
{
	// Fields
	public TextMesh speedScoreLabel;
public TextMesh styleScoreLabel;
public TextMesh angleScoreLabel;
public TextMesh clipsScoreLabel;
	public Transform angleGraphic;
public Transform clipsGraphic;
public Transform speedGraphic;
public Transform speedometerGraphic;
}
