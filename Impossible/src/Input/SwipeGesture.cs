using UnityEngine;

namespace Impossible.Input
{
	/// <summary>
	/// A swipe: begins once the press has moved past a threshold from the first press this gesture
	/// saw, changes while it moves, and is recognised when the press ends.
	/// </summary>
	public class SwipeGesture : Gesture
	{

		public delegate void SwipeEvent(SwipeGesture sender);

		/// <summary>
		/// Raised on Began, on each Changed and on Recognized. A swipe fails only when its press ends
		/// before it began, and that is not raised, since no swipe took place.
		/// </summary>
		public event SwipeEvent SwipeStateChanged;

		// In screen pixels.
		private const float BeginMovement = 10.0f;

		private bool pressed;
		private Vector2 startPosition;
		private Vector2 deltaPosition;

		/// <summary>
		/// The move since the first press this gesture saw, in screen pixels.
		/// </summary>
		public Vector2 DeltaPosition
		{
			get
			{
				return deltaPosition;
			}
		}

		public override void HandlePress(Press press)
		{
			if (CurrentState == State.Recognized || CurrentState == State.Failed)
			{
				return;
			}
			if (!pressed)
			{
				pressed = true;
				startPosition = press.Position;
			}
			deltaPosition = press.Position - startPosition;

			if (CurrentState == State.Possible)
			{
				if (press.Phase == PressPhase.Ended)
				{
					CurrentState = State.Failed;
				}
				else if (deltaPosition.magnitude > BeginMovement)
				{
					CurrentState = State.Began;
				}
			}
			else if (press.Phase == PressPhase.Ended)
			{
				CurrentState = State.Recognized;
			}
			else if (press.Phase == PressPhase.Moved)
			{
				CurrentState = State.Changed;
			}
		}

		public override void Reset()
		{
			base.Reset();
			pressed = false;
			deltaPosition = Vector2.zero;
		}

		protected override void OnStateChanged()
		{
			if (CurrentState != State.Failed && SwipeStateChanged != null)
			{
				SwipeStateChanged(this);
			}
		}

	}
}
