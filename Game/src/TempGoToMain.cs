using UnityEngine;

/// <summary>
/// Temp go to main.
/// </summary>
public class TempGoToMain : MonoBehaviour {

	/// <summary>
	/// This only fires if the object has a collider. It loads the UI scene asynchronously.
	/// </summary>
	void OnMouseDown() {
		Application.LoadLevelAsync("UI");
	}
}
