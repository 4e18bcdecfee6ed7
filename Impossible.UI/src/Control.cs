using UnityEngine;
using System.Collections.Generic;
using Impossible.Input;

// <summary>
// A UI control.
// </summary>
namespace Impossible.UI {

    public abstract class Control : MonoBehaviour  {

        protected Manager manager;
        List<Gesture> gestures;

        protected Control() : base() {}

        // <summary>
        // Retrieves a boolean property indicating whether this control spans the entire screen, since
        // UI controls can be located outside the view of the camera.
        // </summary>
        public bool FullScreen { 
            get {
                // A control with no collider can never be hit by a raycast, so it is treated as
                // covering the whole screen and receives every press.
                return GetComponent<Collider>() == null;
            }
        }
        
        // <summary>
        // Retrieves the collection of gestures attached to this control.
        // </summary>
        public List<Gesture> Gestures {
            get {
                return gestures;
            }
        }

        // <summary>
        // Adds the specified gesture to the control.
        // </summary>
        public T AddGesture<T>(T gesture) where T : Gesture {
            // Called before Awake runs, the list is still null and this throws; duplicates are not
            // checked, so adding one gesture twice makes it receive each press twice.
            gestures.Add(gesture);
            return gesture;
        }
    
        // <summary>
        // Retrieves the nearest control in hierarchy that's at above this one.
        // </summary>
        // <returns>
        // The parent, or <c>null</c> when nothing was found.
        // </returns>
        public Control FindParent() {
            Transform ptr = transform;
            // Starts from the parent, so a Control on this object itself is never returned.
            while (ptr.parent != null) {
                ptr = ptr.parent;
                Control control = ptr.GetComponent<Control>();
                if (control != null) {
                    return control;
                }
            }
            return null;
        }

        public virtual void Awake() {
            gestures = new List<Gesture>();
        }

        public virtual void Start() {
            // Kept if a subclass or the inspector set it first; otherwise the first Manager found
            // in the scene is used.
            if (manager == null) {
                manager = FindObjectOfType(typeof(Manager)) as Manager;
            }
        }

        public virtual void Update() {}
    }

}
