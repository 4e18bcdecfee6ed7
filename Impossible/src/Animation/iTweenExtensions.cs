using UnityEngine;

/// <summary>
/// Shorter forms of the iTween calls the game makes.
/// </summary>
public static class iTweenExtensions
{

	/// <summary>
	/// Rotates the object to the world Euler angles given.
	/// </summary>
	public static void RotateTo(GameObject target, Vector3 rotation, float time, float delay, EaseType easeType)
	{
		iTween.RotateTo(target, iTween.Hash(
			"rotation", rotation,
			"time", time,
			"delay", delay,
			"easetype", easeType.ToString()));
	}

	/// <summary>
	/// Changes the colour of the object's renderers, and its children's.
	/// </summary>
	public static void ColorTo(GameObject target, Color color, float time, float delay)
	{
		iTween.ColorTo(target, iTween.Hash(
			"color", color,
			"time", time,
			"delay", delay));
	}

	/// <summary>
	/// Changes the alpha of the object's renderers, and its children's.
	/// </summary>
	public static void FadeTo(this GameObject target, float alpha, float time, float delay)
	{
		iTween.FadeTo(target, iTween.Hash(
			"alpha", alpha,
			"time", time,
			"delay", delay));
	}

}
