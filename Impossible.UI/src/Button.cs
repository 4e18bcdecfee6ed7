using UnityEngine;
using Impossible.Input;

// <summary>
// A simple UI button.  This control doesn't really add any functionality to 
// the Control base class other than having a designated Click event handler.
// </summary>
namespace Impossible.UI {

    public class Button : Control {

        public delegate void ButtonEvent(Button sender);

        public ButtonEvent Click;

        public Button() : base() {}

        public override void Start() {
            base.Start();
            // The gesture is registered in Start, so Awake must already have created the gesture
            // list; a subclass that overrides Awake without calling base would fail here.
            TapGesture tapGesture = AddGesture<TapGesture>(new TapGesture());
            tapGesture.TapStateChanged += HandleGestureStateChanged;
        }

        void HandleGestureStateChanged (Gesture sender)
        {
            // Only the Recognized state raises Click, so a press that fails or is cancelled never
            // fires it.
            if (sender.CurrentState == Gesture.State.Recognized) {
                if (Click != null) {
                    Click(this);
                }
            }
        }
        
    }

}
