using UnityEngine;

namespace Impossible.Input
{
	public enum PressPhase { Began, Moved, Stationary, Ended }

	/// <summary>
	/// One finger's (or mouse button's) state for a frame, as handed to the gestures.
	/// </summary>
	public struct Press
	{

		private PressPhase phase;
		private Vector2 position;

		public Press(Touch touch)
			: this(ToPressPhase(touch.phase), touch.fingerId, touch.tapCount, touch.position)
		{
		}

		public Press(PressPhase phase, int fingerId, int tapCount, Vector2 position)
		{
			this.phase = phase;
			this.position = position;
		}

		public PressPhase Phase
		{
			get
			{
				return phase;
			}
		}

		/// <summary>
		/// Screen position in pixels.
		/// </summary>
		public Vector2 Position
		{
			get
			{
				return position;
			}
		}

		private static PressPhase ToPressPhase(TouchPhase phase)
		{
			switch (phase)
			{
			case TouchPhase.Began:
				return PressPhase.Began;
			case TouchPhase.Moved:
				return PressPhase.Moved;
			case TouchPhase.Stationary:
				return PressPhase.Stationary;
			default:
				// A cancelled touch ends the press.
				return PressPhase.Ended;
			}
		}

	}
}
