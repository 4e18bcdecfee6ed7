// Small working replacement for the iTween plug-in (the tweening library), written from its callers.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A tween is a component on the object it animates: it waits out its delay, then moves, turns or
/// colours the object over its time with an easing, sending the "onupdate" method name to its
/// target each frame and "oncomplete" at the end, and removes itself. A tween that starts stops
/// any running tween of the same kind (move, rotate, colour) on the object.
/// </summary>
public class iTween : MonoBehaviour
{

	public enum EaseType { linear, easeInOutQuad, easeOutBounce, In, Out }

	private enum Kind { Move, Rotate, Color }

	// How far ahead on the path an object that orients to it looks.
	private const float LookAhead = 0.05f;
	// Less time than this left counts as none, so rounding in the frame steps adds no frame.
	private const float Epsilon = 0.001f;

	private Kind kind;
	private float delay;
	private float totalTime;
	private float percentage;
	private EaseType easeType;
	private bool running;

	private string onUpdate;
	private string onComplete;

	// Move
	private Vector3[] nodes;
	private bool orientToPath;

	// Rotate
	private Vector3 rotation;
	private Vector3 fromRotation;
	private Vector3 rotationDelta;

	// Color (a fade changes only the alpha)
	private Color color;
	private bool alphaOnly;
	private Renderer[] renderers;
	private Color[] fromColors;

	/// <summary>
	/// How far through its time the tween is, 0 to 1 (before easing).
	/// </summary>
	public float Percentage
	{
		get
		{
			return percentage;
		}
	}

	/// <summary>
	/// The tween's time in seconds, not counting its delay. Changing it while the tween runs
	/// changes how fast the rest of it goes.
	/// </summary>
	public float TotalTime
	{
		get
		{
			return totalTime;
		}
		set
		{
			totalTime = value;
		}
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	/// <summary>
	/// Moves along "path" (Vector3[], world positions) through a smooth curve, or
	/// straight to "position". "speed" (units a second) sets the time from the path's length;
	/// "orienttopath" turns the object along the path; "movetopath" (on unless false) first
	/// joins the path from where the object is.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Move);
		Vector3 position = target.transform.position;
		if (args.Contains("path"))
		{
			Vector3[] path = (Vector3[]) ((Vector3[]) args["path"]).Clone();
			if (GetBool(args, "movetopath", true) && path[0] != position)
			{
				tween.nodes = new Vector3[path.Length + 1];
				tween.nodes[0] = position;
				Array.Copy(path, 0, tween.nodes, 1, path.Length);
			}
			else
			{
				tween.nodes = path;
			}
		}
		else
		{
			tween.nodes = new Vector3[] { position, (Vector3) args["position"] };
		}
		tween.orientToPath = GetBool(args, "orienttopath", false);
		if (args.Contains("speed"))
		{
			tween.totalTime = PathLength(tween.nodes) / GetFloat(args, "speed", 1.0f);
		}
	}

	/// <summary>
	/// Turns to the world Euler angles "rotation", each angle the short way round.
	/// </summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Rotate);
		tween.rotation = (Vector3) args["rotation"];
	}

	/// <summary>
	/// Turns at once to the world Euler angles "rotation", then back to where the object was.
	/// </summary>
	public static void RotateFrom(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Rotate);
		tween.rotation = target.transform.eulerAngles;
		target.transform.eulerAngles = (Vector3) args["rotation"];
	}

	/// <summary>
	/// Changes the colour of the renderers of the object and its children to "color".
	/// </summary>
	public static void ColorTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Color);
		tween.color = (Color) args["color"];
	}

	/// <summary>
	/// Changes the alpha of the renderers of the object and its children to "alpha".
	/// </summary>
	public static void FadeTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Color);
		tween.color.a = GetFloat(args, "alpha", 0.0f);
		tween.alphaOnly = true;
	}

	/// <summary>
	/// Stops every tween on the object where it is.
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Stop();
		}
	}

	/// <summary>
	/// The point at percent (0 to 1) along the smooth curve through the path's points.
	/// </summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path.Length == 1)
		{
			return path[0];
		}
		// A Catmull-Rom curve through every point, with a point mirrored past each end so the
		// curve starts and ends on the path.
		int last = path.Length - 1;
		Vector3[] points = new Vector3[path.Length + 2];
		Array.Copy(path, 0, points, 1, path.Length);
		points[0] = path[0] + (path[0] - path[1]);
		points[points.Length - 1] = path[last] + (path[last] - path[last - 1]);

		int sections = path.Length - 1;
		float t = Mathf.Clamp01(percent) * sections;
		int section = Mathf.Min((int) t, sections - 1);
		float u = t - section;
		Vector3 a = points[section];
		Vector3 b = points[section + 1];
		Vector3 c = points[section + 2];
		Vector3 d = points[section + 3];
		return 0.5f * ((-a + 3.0f * b - 3.0f * c + d) * (u * u * u)
		               + (2.0f * a - 5.0f * b + 4.0f * c - d) * (u * u)
		               + (-a + c) * u
		               + 2.0f * b);
	}

	private static iTween Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.delay = GetFloat(args, "delay", 0.0f);
		tween.totalTime = GetFloat(args, "time", 1.0f);
		tween.easeType = GetEaseType(args);
		tween.onUpdate = args["onupdate"] as string;
		tween.onComplete = args["oncomplete"] as string;
		return tween;
	}

	private void Update()
	{
		if (!running)
		{
			if (delay > 0.0f)
			{
				delay -= Time.deltaTime;
				if (delay > Epsilon)
				{
					return;
				}
			}
			Begin();
		}
		if (totalTime > 0.0f)
		{
			percentage += Time.deltaTime / totalTime;
		}
		if (totalTime <= 0.0f || (1.0f - percentage) * totalTime < Epsilon)
		{
			percentage = 1.0f;
		}
		Step(Ease(easeType, percentage));
		if (onUpdate != null)
		{
			SendMessage(onUpdate, null, SendMessageOptions.DontRequireReceiver);
		}
		if (percentage >= 1.0f)
		{
			Stop();
			if (onComplete != null)
			{
				SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	// Reads where the object starts from, once the delay is over.
	private void Begin()
	{
		running = true;
		foreach (iTween other in GetComponents<iTween>())
		{
			if (other != this && other.running && other.enabled && other.kind == kind)
			{
				other.Stop();
			}
		}
		switch (kind)
		{
		case Kind.Rotate:
			fromRotation = transform.eulerAngles;
			rotationDelta = new Vector3(
				ShortestTurn(fromRotation.x, rotation.x),
				ShortestTurn(fromRotation.y, rotation.y),
				ShortestTurn(fromRotation.z, rotation.z));
			break;
		case Kind.Color:
			renderers = GetComponentsInChildren<Renderer>();
			fromColors = new Color[renderers.Length];
			for (int i = 0; i < renderers.Length; i++)
			{
				if (renderers[i].material.HasProperty("_Color"))
				{
					fromColors[i] = renderers[i].material.color;
				}
			}
			break;
		}
	}

	private void Step(float eased)
	{
		switch (kind)
		{
		case Kind.Move:
			transform.position = PointOnPath(nodes, eased);
			if (orientToPath)
			{
				Vector3 ahead = PointOnPath(nodes, eased + LookAhead);
				if (ahead != transform.position)
				{
					transform.LookAt(ahead);
				}
			}
			break;
		case Kind.Rotate:
			transform.eulerAngles = fromRotation + rotationDelta * eased;
			break;
		case Kind.Color:
			for (int i = 0; i < renderers.Length; i++)
			{
				if (renderers[i] == null || !renderers[i].material.HasProperty("_Color"))
				{
					continue;
				}
				Color from = fromColors[i];
				Color to = alphaOnly ? new Color(from.r, from.g, from.b, color.a) : color;
				renderers[i].material.color = Color.Lerp(from, to, eased);
			}
			break;
		}
	}

	// Disabled at once, so nothing else sees it running, and removed at the end of the frame.
	private void Stop()
	{
		enabled = false;
		Destroy(this);
	}

	private static float Ease(EaseType easeType, float t)
	{
		switch (easeType)
		{
		case EaseType.easeInOutQuad:
			return t < 0.5f ? 2.0f * t * t : 1.0f - 2.0f * (1.0f - t) * (1.0f - t);
		case EaseType.easeOutBounce:
			return Bounce(t);
		case EaseType.In:
			return t * t;
		case EaseType.Out:
			return 1.0f - (1.0f - t) * (1.0f - t);
		default:
			return t;
		}
	}

	// Falls to 1 and bounces three times, each bounce lower.
	private static float Bounce(float t)
	{
		const float k = 7.5625f;
		if (t < 1.0f / 2.75f)
		{
			return k * t * t;
		}
		if (t < 2.0f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return k * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return k * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return k * t * t + 0.984375f;
	}

	private static float ShortestTurn(float from, float to)
	{
		float turn = (to - from) % 360.0f;
		if (turn > 180.0f)
		{
			turn -= 360.0f;
		}
		else if (turn < -180.0f)
		{
			turn += 360.0f;
		}
		return turn;
	}

	private static float PathLength(Vector3[] path)
	{
		// Measured along the curve in small straight steps.
		const int steps = 20;
		int count = (path.Length - 1) * steps;
		float length = 0.0f;
		Vector3 previous = PointOnPath(path, 0.0f);
		for (int i = 1; i <= count; i++)
		{
			Vector3 point = PointOnPath(path, (float) i / count);
			length += (point - previous).magnitude;
			previous = point;
		}
		return length;
	}

	private static float GetFloat(Hashtable args, string key, float fallback)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	private static bool GetBool(Hashtable args, string key, bool fallback)
	{
		return args.Contains(key) ? (bool) args[key] : fallback;
	}

	// "easetype" is an EaseType or its name.
	private static EaseType GetEaseType(Hashtable args)
	{
		object value = args["easetype"];
		if (value == null)
		{
			return EaseType.linear;
		}
		if (value is EaseType)
		{
			return (EaseType) value;
		}
		return (EaseType) Enum.Parse(typeof(EaseType), (string) value);
	}

}
