namespace Impossible.Input
{
	/// <summary>
	/// Recognises one kind of gesture from the presses a control is handed. A gesture starts
	/// Possible, and ends Recognized or Failed; Reset returns it to Possible for the next press.
	/// </summary>
	public abstract class Gesture
	{

		public enum State { Possible, Began, Changed, Recognized, Failed }

		private State state = State.Possible;
		private bool enabled = true;

		public State CurrentState
		{
			get
			{
				return state;
			}
			protected set
			{
				state = value;
				OnStateChanged();
			}
		}

		/// <summary>
		/// A disabled gesture is not handed new presses.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return enabled;
			}
		}

		public abstract void HandlePress(Press press);

		/// <summary>
		/// Back to Possible, forgetting the press so far; no state change is raised.
		/// </summary>
		public virtual void Reset()
		{
			state = State.Possible;
		}

		/// <summary>
		/// Raised after every change of CurrentState made while handling a press.
		/// </summary>
		protected abstract void OnStateChanged();

	}
}
