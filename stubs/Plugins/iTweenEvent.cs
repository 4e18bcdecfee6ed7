// Small working replacement for the iTween plug-in's event component (iTweenEvent), written from its callers.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tween set up on an object in the scene, run on that object when played.
/// </summary>
public class iTweenEvent : MonoBehaviour
{

	public enum TweenType { MoveTo, RotateTo, RotateFrom, ColorTo, FadeTo }

	public TweenType type;
	/// <summary>
	/// The tween's arguments as iTween.Hash takes them: name, value, name, value… (a list, so
	/// that an instantiated copy keeps them, pointed at its own objects).
	/// </summary>
	public List<object> args = new List<object>();

	public void Play()
	{
		Hashtable values = iTween.Hash(args.ToArray());
		switch (type)
		{
		case TweenType.MoveTo:
			iTween.MoveTo(gameObject, values);
			break;
		case TweenType.RotateTo:
			iTween.RotateTo(gameObject, values);
			break;
		case TweenType.RotateFrom:
			iTween.RotateFrom(gameObject, values);
			break;
		case TweenType.ColorTo:
			iTween.ColorTo(gameObject, values);
			break;
		case TweenType.FadeTo:
			iTween.FadeTo(gameObject, values);
			break;
		}
	}

}
