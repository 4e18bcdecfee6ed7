// Plain stand-in for the engine (UnityEngine): the host's handle on input, the GUI recorder and the device settings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        // A change the host asked for, applied at the start of a frame. Each key, mouse button and
        // finger takes at most one change a frame, so a press and a release asked for between two
        // frames are seen on two frames (down, then up), as a person's would be.
        class PendingInput
        {
            public object Key;
            public Action Apply;
        }

        static readonly List<PendingInput> pendingInput = new List<PendingInput>();

        static void Queue(object key, Action apply)
        {
            pendingInput.Add(new PendingInput { Key = key, Apply = apply });
        }

        static bool IsPhone
        {
            get { return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android; }
        }

        #region Input

        public static void PressKey(KeyCode key)
        {
            Queue(key, () => { Input.keysHeld.Add(key); Input.keysDown.Add(key); });
        }

        public static void ReleaseKey(KeyCode key)
        {
            Queue(key, () => Input.keysHeld.Remove(key));
        }

        public static void PressMouseButton(int button)
        {
            Queue("mouse" + button, () => { Input.buttonsHeld[button] = true; Input.buttonsDown[button] = true; });
        }

        public static void ReleaseMouseButton(int button)
        {
            Queue("mouse" + button, () => { Input.buttonsHeld[button] = false; Input.buttonsUp[button] = true; });
        }

        // Mouse position in screen pixels (origin bottom left); takes effect at once.
        public static void SetMousePosition(Vector3 position)
        {
            Input.mouse = position;
        }

        // A finger goes down at a screen point (pixels, origin bottom left): phase Began for one frame.
        public static void TouchDown(int fingerId, Vector2 position, int tapCount = 1)
        {
            Queue("finger" + fingerId, () => {
                Input.touchList.RemoveAll(t => t.fingerId == fingerId);
                Input.touchList.Add(new Touch(fingerId, position, tapCount, TouchPhase.Began));
            });
        }

        // The finger moves to a point: phase Moved for one frame.
        public static void TouchMove(int fingerId, Vector2 position)
        {
            Queue("finger" + fingerId, () => {
                int i = Input.touchList.FindIndex(t => t.fingerId == fingerId);
                if (i < 0)
                    return;
                Touch old = Input.touchList[i];
                Input.touchList[i] = new Touch(fingerId, position, old.tapCount, TouchPhase.Moved);
            });
        }

        // The finger lifts: phase Ended for one frame, then the touch is gone.
        public static void TouchUp(int fingerId)
        {
            Queue("finger" + fingerId, () => {
                int i = Input.touchList.FindIndex(t => t.fingerId == fingerId);
                if (i < 0)
                    return;
                Touch old = Input.touchList[i];
                Input.touchList[i] = new Touch(fingerId, old.position, old.tapCount, TouchPhase.Ended);
            });
        }

        // Device tilt (Input.acceleration, in g); takes effect at once.
        public static void SetTilt(Vector3 acceleration)
        {
            Input.tilt = acceleration;
        }

        static partial void BeginInputFrame()
        {
            // last frame's one-frame states run out
            Input.keysDown.Clear();
            for (int b = 0; b < 3; b++) {
                Input.buttonsDown[b] = false;
                Input.buttonsUp[b] = false;
            }
            Input.touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < Input.touchList.Count; i++) {
                Touch t = Input.touchList[i];
                if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved)
                    Input.touchList[i] = new Touch(t.fingerId, t.position, t.tapCount, TouchPhase.Stationary);
            }

            // then the host's changes, one per key, button or finger
            HashSet<object> changed = new HashSet<object>();
            List<PendingInput> later = new List<PendingInput>();
            foreach (PendingInput p in pendingInput) {
                if (changed.Add(p.Key))
                    p.Apply();
                else
                    later.Add(p);
            }
            pendingInput.Clear();
            pendingInput.AddRange(later);

            if (IsPhone && Input.touchList.Count > 0) {
                Vector2 first = Input.touchList[0].position;
                Input.mouse = new Vector3(first.x, first.y, 0f);
            }

            // Mouse button 0 going down (on a phone, the first touch beginning) sends OnMouseDown
            // to the object of the nearest collider that a camera's ray through the mouse hits.
            if (Input.buttonsDown[0] || (IsPhone && Input.touchList.Count > 0 && Input.touchList[0].phase == TouchPhase.Began)) {
                RaycastHit nearest = new RaycastHit(), hit;
                bool any = false;
                foreach (Camera camera in Object.FindObjectsOfType(typeof(Camera))) {
                    if (Physics.Raycast(camera.ScreenPointToRay(Input.mouse), out hit, float.PositiveInfinity) && (!any || hit.distance < nearest.distance)) {
                        nearest = hit;
                        any = true;
                    }
                }
                if (any)
                    nearest.collider.gameObject.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            }
        }

        #endregion

        #region GUI

        // The controls drawn on the last complete OnGUI pass, in drawing order.
        public static IList<GuiControl> GuiControls { get { return GUI.lastPass.AsReadOnly(); } }

        // Presses the enabled button (or toolbar item) labelled label on the next pass. False if the
        // last pass had no such control.
        public static bool Click(string label)
        {
            GuiControl c = GUI.FindOnLastPass(label, "Button", "Toolbar");
            if (c == null)
                return false;
            GUI.Queue("Click", label, null);
            return true;
        }

        // Puts text into a text or password field on the next pass: the first one, or the one whose
        // label or control name (GUI.SetNextControlName) is field. False if the last pass had none.
        public static bool Type(string text, string field = null)
        {
            GuiControl c = field == null ? GUI.FindOnLastPass(null, "TextField", "PasswordField") : GUI.FindOnLastPass(field, "TextField", "PasswordField");
            if (c == null)
                return false;
            GUI.Queue("Type", field, text);
            return true;
        }

        // Sets the slider labelled label to value on the next pass (clamped to its range); where no
        // slider has that label, the first slider of the kind label names ("VerticalSlider").
        public static bool Slide(string label, float value)
        {
            GuiControl c = GUI.FindOnLastPass(label, "HorizontalSlider", "VerticalSlider");
            if (c == null && (label == "HorizontalSlider" || label == "VerticalSlider"))
                c = GUI.FindOnLastPass(null, label);
            if (c == null)
                return false;
            GUI.Queue("Slide", label, value);
            return true;
        }

        // Flips the toggle labelled label on the next pass.
        public static bool Toggle(string label)
        {
            GuiControl c = GUI.FindOnLastPass(label, "Toggle");
            if (c == null)
                return false;
            GUI.Queue("Toggle", label, null);
            return true;
        }

        static partial void BeginGUIPass()
        {
            GUI.BeginPass();
        }

        static partial void EndGUIPass()
        {
            GUI.EndPass();
        }

        #endregion

        #region Device

        // Application.platform; IPhonePlayer unless the host says otherwise.
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.IPhonePlayer;

        // Application.dataPath (on Android the package file); the working folder unless set.
        public static string DataPath { get; set; } = Environment.CurrentDirectory;

        // Application.persistentDataPath (the save folder, made when first asked for); "save" in
        // the working folder unless set.
        public static string PersistentDataPath { get; set; } = System.IO.Path.Combine(Environment.CurrentDirectory, "save");

        public static int ScreenWidth { get; set; } = 960;

        public static int ScreenHeight { get; set; } = 640;

        // iPhoneSettings.uniqueIdentifier.
        public static string DeviceId { get; set; } = "0000000000000000000000000000000000000001";

        // The location service, once started, runs with this place.
        public static void LocationRunning(float latitude, float longitude, float altitude = 0f, float horizontalAccuracy = 0f, double timestamp = 0)
        {
            iPhoneSettings.serviceOutcome = LocationServiceStatus.Running;
            iPhoneInput.location = new LocationInfo(latitude, longitude, altitude, horizontalAccuracy, timestamp);
        }

        // The location service, once started, fails (the user denied access). The default.
        public static void LocationFailed()
        {
            iPhoneSettings.serviceOutcome = LocationServiceStatus.Failed;
        }

        // The location service, once started, never gets ready (stays Initializing).
        public static void LocationNeverReady()
        {
            iPhoneSettings.serviceOutcome = LocationServiceStatus.Initializing;
        }

        #endregion

        // Forgets input, the GUI queue, last pass and GUI state, the started
        // location service and the autorotate flags. The host's device settings stay.
        static partial void ResetIo()
        {
            pendingInput.Clear();
            Input.touchList.Clear();
            Input.keysHeld.Clear();
            Input.keysDown.Clear();
            for (int b = 0; b < 3; b++) {
                Input.buttonsHeld[b] = false;
                Input.buttonsDown[b] = false;
                Input.buttonsUp[b] = false;
            }
            Input.mouse = Vector3.zero;
            Input.tilt = Vector3.zero;
            GUI.ResetAll();
            iPhoneSettings.locationServiceStatus = LocationServiceStatus.Stopped;
            iPhoneKeyboard.autorotateToPortrait = true;
            iPhoneKeyboard.autorotateToPortraitUpsideDown = true;
            iPhoneKeyboard.autorotateToLandscapeLeft = true;
            iPhoneKeyboard.autorotateToLandscapeRight = true;
        }
    }
}
