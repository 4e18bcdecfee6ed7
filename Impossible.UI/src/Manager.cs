using UnityEngine;
using System.Collections.Generic;
using Impossible.Input;

// <summary>
// A simple class to aid with the management of input on user interface controls.  Add media sources
// that represent how the user is viewing your app – the first media source that has a hit is what is
// used to work out which control has been hit.
// </summary>
namespace Impossible.UI {

    public class Manager : MonoBehaviour {

        public List<Camera> cameras;
        Dictionary<int, IList<Gesture>> targetedGestures;
        Vector3 lastMousePosition;

        public void Start() {
            targetedGestures = new Dictionary<int, IList<Gesture>>();

            // An empty or unset list falls back to every camera in the scene, in whatever order
            // FindObjectsOfType returns them, and that order decides hit priority.
            if (cameras == null || cameras.Count == 0) {
                cameras = new List<Camera>();
                foreach (Camera camera in FindObjectsOfType(typeof(Camera))) {
                    cameras.Add(camera);
                }
            }
        }
    
        public void Update () {
            // handle presses and mutli press for Android/iOS and Windows/OSx differently 
            if (Application.platform == RuntimePlatform.IPhonePlayer || 
                Application.platform == RuntimePlatform.Android) {   
                UpdateTouches();         
            } else {
                UpdatePresses();
            }
        }
        
        public void UpdateTouches() 
        {
            foreach (Touch touch in UnityEngine.Input.touches) {
                
                IList<Gesture> gestures = FindActiveGestures(touch.fingerId, touch.position);                
                bool removeTargetedGestures = false;
                
                // run through that targeted gestures and update
                foreach (Gesture gesture in new List<Gesture>(gestures)) {
                    gesture.HandlePress(new Press(touch));  
                    
                    // Only set inside the loop, so a touch that ends with no targeted gestures
                    // leaves nothing to remove.
                    removeTargetedGestures = removeTargetedGestures ||
                                             touch.phase == TouchPhase.Ended;
                    
                    // failed?
                    if (gesture.CurrentState == Gesture.State.Failed) {
                        CancelGesture(gesture, touch.fingerId);
                    }  
                    // something else is handling this - don't let others get this gesture
                    else {
                        // The first gesture that has not failed claims the press; later gestures
                        // in the list see no input for this frame.
                        break;
                    }
                }
                
                // remove the active gestures if the press ended
                if (removeTargetedGestures) {
                    RemoveActiveGestures(touch.fingerId);
                }
            }           
        }

        void UpdatePresses()
        {            
            // for iterate over each of the mouse 0-3, the fingerids are -0 to -3
            // http://docs.unity3d.com/Documentation/ScriptReference/Input.GetMouseButton.html
            for (int i = 0; i < 3; i++) {
                
                // only deal with buttons we're pressed or pressed and released
                if (!UnityEngine.Input.GetMouseButton(i) && !UnityEngine.Input.GetMouseButtonUp(i)) {
                    continue;
                }
                
                // Mouse buttons get ids 0, -1 and -2 so they stay apart from touch finger ids;
                // button 0 and finger 0 share id 0.
                int fingerId = -i;    
                
                IList<Gesture> gestures = FindActiveGestures(fingerId, UnityEngine.Input.mousePosition);                
                bool removeTargetedGestures = false;
                
                // run through that targeted gestures and update
                foreach (Gesture gesture in new List<Gesture>(gestures)) {
               
                    // convert the mouse states to press phases, we only support a single tap at a time
                    if (UnityEngine.Input.GetMouseButtonDown(i)) {
                        gesture.HandlePress(new Press(PressPhase.Began, fingerId, 1, UnityEngine.Input.mousePosition));
                    }
                    else if (UnityEngine.Input.GetMouseButtonUp(i)) {
                        removeTargetedGestures = true; 
                        gesture.HandlePress(new Press(PressPhase.Ended, fingerId, 1, UnityEngine.Input.mousePosition));
                    }
                    // mouse is down but not moving
                    else if (lastMousePosition == UnityEngine.Input.mousePosition) {
                        gesture.HandlePress(new Press(PressPhase.Stationary, fingerId, 1, UnityEngine.Input.mousePosition));
                    }
                    // mouse is down and moving
                    else {
                        gesture.HandlePress(new Press(PressPhase.Moved, fingerId, 1, UnityEngine.Input.mousePosition));
                    } 

                    // failed?
                    if (gesture.CurrentState == Gesture.State.Failed) {
                        CancelGesture(gesture, fingerId);
                    } 
                    // something else is handling this - don't let others get this gesture
                    else {
                        break;
                    }
                }
                
                // remove the active gestures if the press ended
                if (removeTargetedGestures) {
                    RemoveActiveGestures(fingerId);
                }
            }
            
            // Must run after all buttons are handled so every button this frame compares against
            // the same previous position.
            lastMousePosition = UnityEngine.Input.mousePosition;
        }

        IList<Gesture> FindActiveGestures(int id, Vector2 position)
        {
            IList<Gesture> gestures = null;
                            
            // Targets are fixed when a press first arrives and reused until it ends, so a drag
            // keeps talking to the controls it started on.
            if (!targetedGestures.TryGetValue(id, out gestures)) {
                gestures = new List<Gesture>();                                
                IList<Control> controls =  HitTestAll(position); 
                foreach (Control control in controls) {
                    foreach (Gesture gesture in control.Gestures) {
                        if (gesture.Enabled && gesture.CurrentState == Gesture.State.Possible) { 
                            gestures.Add(gesture);
                        }
                    }
                }  
                // An empty result is not stored, so a press that hit nothing is hit tested again
                // on every following frame.
                if (gestures.Count > 0) {
                    targetedGestures.Add(id, gestures);
                }
            }
            return gestures;
        }
        
        void RemoveActiveGestures(int id) {
            IList<Gesture> gestures = null;
            if (targetedGestures.TryGetValue(id, out gestures)) {
                foreach (Gesture gesture in gestures) {
                    // Every remaining gesture is reset before the entry is removed so each starts
                    // the next press in the Possible state.
                    gesture.Reset();
                }        
                targetedGestures.Remove(id);
            }
        }
        
        void CancelGesture(Gesture gesture, int id) {
            gesture.Reset();
            IList<Gesture> gestures = null;
            if (targetedGestures.TryGetValue(id, out gestures)) {
                // Dropping the key once the list is empty lets the next press on this id run a
                // fresh hit test.
                gestures.Remove(gesture);   
                if (gestures.Count == 0) {
                    targetedGestures.Remove(id);
                }
            }
        }

        // <summary>
        // Hit tests the specified position and retrieves the control at that
        // position, or <c>null</c>.
        // </summary>
        public Control HitTest(Vector2 position) {
            
            // iterate over every camera in the scene and find the nearest control
            foreach (Camera camera in cameras) {
                Control nearestControl = null;
                // Each camera starts its own nearest search, so the first camera with any hit wins
                // even when a later camera has a closer one.
                float minDistance = float.MaxValue;
                RaycastHit[] hits = Physics.RaycastAll(camera.ScreenPointToRay(position));
                foreach (RaycastHit hit in hits) {
                    Control control = hit.transform.GetComponent<Control>();
                    if (control != null && hit.distance < minDistance) {
                        nearestControl = control;
                        minDistance = hit.distance;
                    }
                }                
                if (nearestControl != null) {
                    return nearestControl;
                }
            }
            
            return null;
        }
        
        // <summary>
        // Retrieves all controls at the specified screen position.  Controls are selected from cameras propogating
        // outwards – as in – in the order of cameras in for the <see cref="cameras" /> field, then in the order
        // of controls for any screen positions that are the same.  Controls are added only once.
        // </summary>
        public IList<Control> HitTestAll(Vector2 position)
        {
            List<Control> controls = new List<Control>();
                
            // iterate over every camera in scene and find all intersecting controls
            foreach (Camera camera in cameras) {
                RaycastHit[] hits = Physics.RaycastAll(camera.ScreenPointToRay(position));
                // RaycastAll returns hits in no set order, so they are put nearest first.
                System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
                foreach (RaycastHit hit in hits) {
                    Control control = hit.transform.GetComponent<Control>();
                    // Contains keeps each control once, in hit order of the first camera that
                    // reached it.
                    if (control != null && !controls.Contains(control)) {
                        controls.Add(control);
                    }
                }                
            }
            
            // add full screen controls
            foreach (Control control in Impossible.Engine.Objects.FindObjects<Control>()) {
                // Full-screen controls always come after hit controls, so their gestures get the
                // press only when every gesture before them failed.
                if (control.FullScreen && !controls.Contains(control)) { 
                    controls.Add(control);
                }
            }

            return controls;
        }

        // <summary>
        // Checks whether the specified point intersects this control.
        // </summary>
        public bool HitTest(Control control, Vector2 position)
        {
            foreach (Camera camera in cameras) {
                RaycastHit hitInfo;
                // Requires a collider; a full-screen control has none, so calling this with one
                // fails.
                if (control.collider.Raycast(camera.ScreenPointToRay(position), out hitInfo, float.PositiveInfinity)) {
                    return true;
                }
            }            
            return false;
        }                

        // <summary>
        // Converts the specified 2D coordinate to a position in world space at the
        // position where this camera would render the control, if it intersects with it.
        // </summary>
        public bool ScreenToWorldPoint(Control control, Vector2 position, out Vector3 worldPos)
        {
            foreach (Camera camera in cameras) {
                RaycastHit hitInfo;
                if (control.collider.Raycast(camera.ScreenPointToRay(position), out hitInfo, float.PositiveInfinity)) {
                    worldPos = hitInfo.point;
                    return true;
                }
            }
            worldPos = Vector3.zero;
            return false;
        }
    }

}
