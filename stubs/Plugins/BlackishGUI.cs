// Small working replacement for the BlackishGUI skin's helper controls, written from their callers with plain GUI calls.
using UnityEngine;

/// <summary>
/// Compound GUI controls: each draws its label first and then its control, so a control is known by
/// the label drawn just before it.
/// </summary>
public static class BlackishGUI
{

	/// <summary>
	/// A text field with a clear button ("X") at its right end while it holds text.
	/// </summary>
	public static string TextFieldWithX(Rect position, string text)
	{
		Rect xRect = ClearButtonRect(position);
		text = GUI.TextField(new Rect(position.x, position.y, position.width - xRect.width, position.height), text);
		if (!string.IsNullOrEmpty(text) && GUI.Button(xRect, "X")) {
			text = string.Empty;
		}
		return text;
	}

	/// <summary>
	/// A password field (shown masked) with a clear button, as TextFieldWithX.
	/// </summary>
	public static string PasswordFieldWithX(Rect position, string password)
	{
		Rect xRect = ClearButtonRect(position);
		password = GUI.PasswordField(new Rect(position.x, position.y, position.width - xRect.width, position.height), password, '*');
		if (!string.IsNullOrEmpty(password) && GUI.Button(xRect, "X")) {
			password = string.Empty;
		}
		return password;
	}

	/// <summary>
	/// A label on the left half and an on/off switch on the right. The value is 1 when on and 0 when
	/// off; a value from 0.5 up shows as on.
	/// </summary>
	public static float OnOffSwitchWithLabel(Rect position, float value, string label, GUIStyle switchStyle, GUIStyle thumbStyle, GUIStyle labelStyle)
	{
		float half = position.width * 0.5f;
		GUI.Label(new Rect(position.x, position.y, half, position.height), label, labelStyle);
		bool on = GUI.Toggle(new Rect(position.x + half, position.y, position.width - half, position.height), value >= 0.5f, string.Empty, switchStyle);
		return on ? 1f : 0f;
	}

	/// <summary>
	/// A slider from 0 to 1 with its label in the first labelWidth pixels.
	/// </summary>
	public static float HorizontalSliderWithLabel(Rect position, float labelWidth, float value, string label, GUIStyle sliderStyle, GUIStyle thumbStyle, GUIStyle labelStyle)
	{
		return HorizontalSliderWithLabel(position, labelWidth, value, 0f, 1f, label, sliderStyle, thumbStyle, labelStyle, 1f);
	}

	/// <summary>
	/// A slider from leftValue to rightValue with its label in the first labelWidth pixels, drawn at
	/// the given opacity (1 opaque).
	/// </summary>
	public static float HorizontalSliderWithLabel(Rect position, float labelWidth, float value, float leftValue, float rightValue, string label, GUIStyle sliderStyle, GUIStyle thumbStyle, GUIStyle labelStyle, float alpha)
	{
		Color saved = GUI.color;
		Color faded = saved;
		faded.a *= alpha;
		GUI.color = faded;
		GUI.Label(new Rect(position.x, position.y, labelWidth, position.height), label, labelStyle);
		value = GUI.HorizontalSlider(new Rect(position.x + labelWidth, position.y, position.width - labelWidth, position.height), value, leftValue, rightValue, sliderStyle, thumbStyle);
		GUI.color = saved;
		return value;
	}

	/// <summary>
	/// A row of count page dots centred on position; the dot of page current is filled.
	/// </summary>
	public static void Dots(Vector2 position, int count, int current)
	{
		const float spacing = 16f;
		float left = position.x - (count - 1) * spacing * 0.5f;
		for (int i = 0; i < count; i++) {
			GUI.Label(new Rect(left + i * spacing - spacing * 0.5f, position.y - spacing * 0.5f, spacing, spacing), i == current ? "●" : "○");
		}
	}

	static Rect ClearButtonRect(Rect position)
	{
		return new Rect(position.x + position.width - position.height, position.y, position.height, position.height);
	}

}
