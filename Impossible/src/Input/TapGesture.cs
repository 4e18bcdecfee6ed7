using UnityEngine;

namespace Impossible.Input
{
	/// <summary>
	/// A tap: a press that ends near where it began and soon after. It fails as soon as the press
	/// moves too far or is held too long, which lets a later gesture (a swipe) take the press.
	/// </summary>
	public class TapGesture : Gesture
	{

		public delegate void TapEvent(TapGesture sender);

		/// <summary>
		/// Raised when the tap is recognised or fails.
		/// </summary>
		public event TapEvent TapStateChanged;

		// In screen pixels and seconds.
		private const float MaxMovement = 10.0f;
		private const float MaxDuration = 0.5f;

		private bool pressed;
		private Vector2 startPosition;
		private float startTime;

		public bool Recognized
		{
			get
			{
				return CurrentState == State.Recognized;
			}
		}

		public override void HandlePress(Press press)
		{
			if (CurrentState != State.Possible)
			{
				return;
			}
			if (!pressed)
			{
				// A tap must see its press begin: one first seen moving or ending (handed over after
				// another control's gesture failed) is not a tap.
				if (press.Phase != PressPhase.Began)
				{
					CurrentState = State.Failed;
					return;
				}
				pressed = true;
				startPosition = press.Position;
				startTime = Time.time;
			}
			bool near = (press.Position - startPosition).magnitude <= MaxMovement;
			bool soon = Time.time - startTime <= MaxDuration;
			if (!near || !soon)
			{
				CurrentState = State.Failed;
			}
			else if (press.Phase == PressPhase.Ended)
			{
				CurrentState = State.Recognized;
			}
		}

		public override void Reset()
		{
			base.Reset();
			pressed = false;
		}

		protected override void OnStateChanged()
		{
			if (TapStateChanged != null)
			{
				TapStateChanged(this);
			}
		}

	}
}
