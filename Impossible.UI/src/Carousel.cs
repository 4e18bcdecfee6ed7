/*
 * Lays out child objects evenly around a flat ring and turns the whole ring about its y axis from
 * swipe input, snapping to the nearest item when a swipe ends. Each LateUpdate repositions every
 * child and turns it to face the camera. It also scales and fades each child's Graphic and
 * Highlight sub-objects by how close its slot is to zero total angle. The y rotation is the shared
 * state: swipes and property setters write it, while NearestItemIndex and DeviationFromItem read
 * it back. Collapse and Expand raise the animating flag, which makes NearestItemIndex report -1
 * and squeezes the layout until the tween completes.
 */
using System.Linq;
using UnityEngine;

using Impossible;
using Impossible.Animation;
using Impossible.Input;

namespace Impossible.UI {
    /// <summary>
    /// Start and LateUpdate also run while a scene is being edited, so the ring lays itself out in
    /// the editor; ApplyFadeScale skips its alpha step there.
    /// </summary>
    [ExecuteInEditMode]
    public class Carousel : Control 
    {
        public delegate void SelectionEvent(Carousel sender);
        
        /// <summary>
        /// Raised when a tap on the carousel is recognised; it does not change the rotation or the
        /// stored selection.
        /// </summary>
        public SelectionEvent Selected;
        /// <summary>
        /// Raised once a swipe ends and the new index has been stored, as the snap tween starts.
        /// </summary>
        public SelectionEvent SelectionChanged;
        /// <summary>
        /// Raised on every drag frame, on each frame of the snap tween and after Expand or Collapse
        /// finishes; NearestItemIndex returns -1 to listeners while animating is set.
        /// </summary>
        public SelectionEvent SelectionChanging;
        
        /// <summary>
        /// Used only to turn the children toward the view; when unset, Start takes a camera found
        /// with FindObjectOfType.
        /// </summary>
        public Camera targetCamera;
        public float radius = 5.0f;
        /// <summary>
        /// Number of equal slots round the full circle; it must be above zero because SectionAngle
        /// divides 360 by it, and it may exceed the child count, leaving empty slots.
        /// </summary>
        public int sections = 0;
        /// <summary>
        /// Local angle in degrees of slot 0; each further child sits one SectionAngle further on.
        /// </summary>
        public float startAngle = 0.0f;

        /// <summary>
        /// Graphic opacity runs from maxOpacity where DeviationFromItem is 1 down to minOpacity at
        /// opacityHalfAngle degrees away and beyond.
        /// </summary>
        public float opacityHalfAngle = 45.0f;
        public float maxOpacity = 1.0f;
        public float minOpacity = 0.0f;

        /// <summary>
        /// The same fade settings for Highlight sub-objects; the larger of the two opacity
        /// half-angles also bounds the layout while animating.
        /// </summary>
        public float hightlightOpacityHalfAngle = 20.0f;
        public float hightlightMaxOpacity = 1.0f;
        public float hightlightMinOpacity = 0.0f;
        
        /// <summary>
        /// Graphic scale is lerped from minScale to maxScale by DeviationFromItem over
        /// scaleHalfAngle degrees.
        /// </summary>
        public float scaleHalfAngle = 45.0f;
        public float maxScale = 1.0f;
        public float minScale = 0.5f;

        public float hightlightScaleHalfAngle = 20.0f;
        public float hightlightMaxScale = 1.0f;
        public float hightlightMinScale = 0.0f;
        
        /// <summary>
        /// Swipe delta units per degree of rotation: with 10, a drag of 50 units turns the ring 5
        /// degrees.
        /// </summary>
        public float swipeScale = 10.0f;
        /// <summary>
        /// Easing for the snap and spring-back after a swipe; its enum name is handed to iTween as
        /// the easetype string.
        /// </summary>
        public EaseType swipeEasing = EaseType.easeOutBounce;
        
        /// <summary>
        /// Set by a finished swipe or by SelectedItemIndex.
        /// </summary>
        int selectedItemIndex;
        /// <summary>
        /// Y rotation captured when a swipe begins; drag offsets are measured from it and a failed
        /// swipe returns to it.
        /// </summary>
        float swipeStartAngle;
        /// <summary>
        /// Child count at the last rename, letting LateUpdate notice added or removed children.
        /// </summary>
        int lastChildCount;
        /// <summary>
        /// True from Collapse or Expand until the tween's completion callback clears it.
        /// </summary>
        bool animating;  
      
        public Carousel() : base() { }
            
        /// <summary>
        /// Gestures go into the list that Control.Awake creates, so Awake must have run first, as
        /// Unity arranges. The count is stored after renaming so the first LateUpdate does not
        /// rename again.
        /// </summary>
        public override void Start() {
            base.Start(); 
            animating = false;
            RenameChildren();
            lastChildCount = transform.childCount;  
            
            if (targetCamera == null) {
                targetCamera = FindObjectOfType(typeof(Camera)) as Camera;   
            }
            
            TapGesture tapGesture = AddGesture<TapGesture>(new TapGesture());
            tapGesture.TapStateChanged += HandleTapChanged;
            SwipeGesture swipeGesture = AddGesture<SwipeGesture>(new SwipeGesture());
            swipeGesture.SwipeStateChanged += HandleSwipeChanged;        
        }

        void HandleTapChanged (TapGesture sender)
        {
            if (sender.Recognized) {
                if (Selected != null) {
                    Selected(this);
                }
            }            
        }

        void HandleSwipeChanged (SwipeGesture sender)
        {
            // Began records the rotation, Changed follows the finger without animation, Recognized
            // snaps to the nearest slot, and Failed tweens back to where the swipe started.
            switch (sender.CurrentState) {
            case Gesture.State.Began:
                swipeStartAngle = transform.localEulerAngles.y;                        
                break;

            case Gesture.State.Changed:
                // Example: start angle 30, DeltaPosition.x 50 and swipeScale 10 give 25 degrees; a
                // rightward drag lowers the angle.
                RotateTo(swipeStartAngle - sender.DeltaPosition.x / swipeScale, false);

                if (SelectionChanging != null) {
                    SelectionChanging(this);
                }
                break;
                
            case Gesture.State.Recognized:
                // Read before the tween starts, so the index comes from the rotation the drag left
                // behind.
                selectedItemIndex = NearestItemIndex;
                // Item k sits at the front at rotation -k × SectionAngle; with 8 sections item 2
                // snaps to -90, read back as 270.
                RotateTo(-selectedItemIndex * SectionAngle, true);

                if (SelectionChanged != null) {
                    SelectionChanged(this);
                }            
                break;
                
            case Gesture.State.Failed:
                RotateTo(swipeStartAngle, true);
                break;
            }
        }

        public float SectionAngle {
            get {
                // With 8 sections each slot spans 45 degrees.
                return 360.0f / sections;
            }
        }

        public int SelectedItemIndex {
            get {
                return selectedItemIndex;
            }
            set {
                // Snaps the rotation at once through NearestItemIndex, with no tween and no
                // events.
                selectedItemIndex = value;   
                NearestItemIndex = value;
            }
        }

        // <summary>
        // Retrieves the nearest item index for the current rotation.
        // Setting this property changes the current rotation to be that angle.
        // </summary>
        public int NearestItemIndex {
            get {
                // While Collapse or Expand runs the rotation is mid-tween, so no index is given.
                if (animating) {
                    return -1;
                }
                
                // localEulerAngles.y reads back in 0 to 360, so item k's rotation of -k ×
                // SectionAngle appears as 360 - k × SectionAngle and p comes out as sections - k.
                float p = transform.localEulerAngles.y / SectionAngle;
                // Rotations near zero, and the lower half of any empty slots past the last child,
                // pick item 0. Example: 8 sections and 5 children give a threshold of 2, so y from
                // 0 to 90 returns 0.
                if (p <= (sections - transform.childCount + 1) / 2.0f) {
                    return 0;
                }
                // Continuing the example, y 315 gives p 7 and index 1, y 180 gives 4, and y 135
                // gives 5, clamped to the last child, 4.
                return Maths.Clamp(sections - Mathf.RoundToInt(p), 0, transform.childCount - 1);
            }
            set {
                transform.localEulerAngles = transform.localEulerAngles.WithY(-SectionAngle * value);            
            }
        }
        
        // <summary>
        // Retrieves the deviation from a specified item for the current
        // rotation.
        // </summary>
        // <returns>
        // A value between -1 and 1, where 0 means the item is in the center.
        // </returns>
        public float DeviationFromItem(int itemIndex) {
            // Uses one whole slot as the half-angle, so a neighbouring item reaches 0 exactly one
            // slot away.
            return DeviationFromItem(itemIndex, SectionAngle);
        }                        

        float DeviationFromItem(int itemIndex, float angle)
        {
            // The slot angle comes from SectionAngle whatever half-angle is passed in.
            float itemAngle = itemIndex * SectionAngle;
            float angleWithRot = itemAngle + transform.localEulerAngles.y;
            // Sums above 180 are shifted down by 360 to make the offset signed: item 1 of 8 at
            // rotation 315 sums to 360 and becomes 0.
            float angleWithRotAdjusted = angleWithRot > 180.0f ? angleWithRot - 360.0f : angleWithRot;            
            float angleAdjusted = Mathf.Clamp(angleWithRotAdjusted, -angle, angle);
            // Clamping keeps the offset within ±angle, so the result runs from 1 at zero offset
            // down to 0 at angle degrees or more; angle must not be zero.
            return 1.0f - Mathf.Abs(angleAdjusted / angle);        
        }

        // <summary>
        // Adds an item to this carousel with the specified main and 
        // highlighted (selected) graphic components.
        // </summary>
        public void AddItem(Transform graphicItem, Transform highlightItem)
        {
            // The final LateUpdate call in this method sees the changed child count and renames
            // this wrapper to the "Item N" form.
            Transform item = new GameObject("Item" + transform.childCount.ToString()).transform;
            
            // parent rendered graphices to an intermediary object for doing the animations
            if (graphicItem != null) {
                // LateUpdate finds these wrappers by the names Graphic and Highlight and scales
                // and fades them, leaving the caller's own transforms' scale untouched.
                Transform gItem = new GameObject("Graphic").transform;
                gItem.parent = item;
                graphicItem.parent = gItem;
            }
            if (highlightItem != null) {
                Transform hItem = new GameObject("Highlight").transform;
                hItem.parent = item;
                highlightItem.parent = hItem;
            }
            
            // parent the carosuel to this
            item.parent = transform;
            
            // for the per frame rendering animation
            LateUpdate();
        }

        /// <summary>
        /// Unanimated moves set y directly and zero x and z. Animated ones hand off to iTween for
        /// 0.4 seconds, which calls HandleRotationAnim by its name string each update, so that
        /// method's name must match.
        /// </summary>
        void RotateTo(float angle, bool animated) {
            if (animated) {
                iTween.RotateTo(gameObject, iTween.Hash(
                    "rotation", Vector3.up * angle, 
                    "time", 0.4f,
                    "easetype", swipeEasing.ToString(),
                    "onupdate", "HandleRotationAnim"));
            }
            else {
                transform.localEulerAngles = new Vector3(0, angle, 0);
            }            
        }
        
        /// <summary>
        /// Relays each tween frame as SelectionChanging so listeners can follow the snap.
        /// </summary>
        protected void HandleRotationAnim() {
            if (SelectionChanging != null) {
                SelectionChanging(this);
            }
        }
        
        /// <summary>
        /// Turns the ring to -170 degrees; iTween then calls HandleExpandCollapseComplete by name,
        /// which clears animating.
        /// </summary>
        public void Collapse(float time, EaseType easeType) {
            animating = true;
            iTween.RotateTo(gameObject, iTween.Hash(
                "rotation", Vector3.up * -170.0f, 
                "time", time, 
                "easetype", easeType.ToString(),
                "oncomplete", "HandleExpandCollapseComplete"));
        }

        public void Expand(float time, EaseType easeType) {
            animating = true;
            // RotateFrom jumps the ring to -180 degrees and tweens it back to the rotation it had
            // before the call.
            iTween.RotateFrom(gameObject, iTween.Hash(
                "rotation", Vector3.up * -180.0f, 
                "time", time,
                "easetype", easeType.ToString(),
                "oncomplete", "HandleExpandCollapseComplete"));
        }
        
        protected void HandleExpandCollapseComplete() {
            animating = false;
            if (SelectionChanging != null) {
                // Fired after the flag is cleared, so listeners now get a real index from
                // NearestItemIndex.
                SelectionChanging(this);
            }
        }
        
        public void LateUpdate() {
            base.Update();
            // Children added or removed since the last frame are renamed before layout.
            if (transform.childCount != lastChildCount) {
                RenameChildren();   
            }
            
            float separationAngle = SectionAngle;
            for (int i = 0; i < transform.childCount; i++) {
                
                Transform childElement = transform.GetChild(i);
                // Slots are placed in local space, so turning the carousel carries every child
                // round with it.
                float angle = startAngle + separationAngle * i;

                // clamp the angle during the animation to a sensible size - i.e, no going 
                // all around the screen when doing the animation
                if (animating) {
                    float maxHalfAngle = Mathf.Max(opacityHalfAngle, hightlightOpacityHalfAngle);
                    // Example: half-angles 45 and 20, 8 slots of 45 degrees and startAngle 0 leave
                    // item 0 at 0 and put every later item at 45 during the tween.
                    angle = Mathf.Clamp(angle, startAngle - maxHalfAngle, startAngle + maxHalfAngle);
                }
                
                // calculate the positions circlular position for each of the children, then
                // sent it to them
                Vector2 pos = Maths.Circle(angle * Mathf.Deg2Rad, radius);
                // The 2D result's x and y become local x and z, laying the ring flat in the
                // carousel's horizontal plane.
                childElement.localPosition = new Vector3(pos.x, 0, pos.y);
                
                // make them face the camera
                if (targetCamera != null) {
                    // Pointing each child's forward along the camera's backward direction, with
                    // the camera's up, keeps it parallel to the screen whatever the ring's
                    // rotation.
                    childElement.LookAt(childElement.position + 
                                        targetCamera.transform.rotation * Vector3.back, 
                                        targetCamera.transform.rotation * Vector3.up);
                }
                
                // fade and scale both the regular and highlight graphical elements
                Transform graphicTransform = childElement.FindChild("Graphic");
                if (graphicTransform != null) {
                    ApplyFadeScale(graphicTransform, 
                                   i,
                                   separationAngle, 
                                   opacityHalfAngle,
                                   maxOpacity,
                                   minOpacity,
                                   scaleHalfAngle,
                                   maxScale,
                                   minScale);
                }
                
                // fade and scale both the regular and highlight graphical elements
                Transform highlightTransform = childElement.FindChild("Highlight");
                if (highlightTransform != null) {
                    ApplyFadeScale(highlightTransform, 
                                   i,
                                   separationAngle, 
                                   hightlightOpacityHalfAngle,
                                   hightlightMaxOpacity,
                                   hightlightMinOpacity,
                                   hightlightScaleHalfAngle,
                                   hightlightMaxScale,
                                   hightlightMinScale);
                }
            }
        }

        /// <summary>
        /// The parameters share names with the fields and hide them, so each call works with
        /// whichever settings LateUpdate passes.
        /// </summary>
        void ApplyFadeScale(Transform childElement,
                            int childIdx, 
                            float separationAngle, 
                            float opacityHalfAngle,
                            float maxOpacity,
                            float minOpacity,
                            float scaleHalfAngle,
                            float maxScale,
                            float minScale)
        {
            // scale the child element depending on the deviation of the nearest index
            float scaleDeviation = DeviationFromItem(childIdx, scaleHalfAngle);
            // Example: minScale 0.5, maxScale 1 and deviation 0.5 give a uniform scale of 0.75.
            childElement.localScale = Vector3.one * Mathf.Lerp(minScale, maxScale, scaleDeviation);

            // alpha fade the child element depending on the deviation of the nearest index
            float opacityDeviation = DeviationFromItem(childIdx, opacityHalfAngle);       

            // we can't set colour values when not playing in editor, not sure why
            if (Application.isEditor && !Application.isPlaying) {
                // Outside play mode in the editor the scale still updates but alpha is left as it
                // was.
                return;
            }
                        
            // set all the materials in the graphics
            float alpha = Mathf.Lerp(minOpacity, maxOpacity, opacityDeviation);
            // Reading Renderer.material gives each renderer its own material instance, so fading
            // one item leaves shared materials alone; only materials with a _Color property
            // change.
            foreach (Renderer renderer in childElement.GetComponentsInChildren<Renderer>()) {
                if (renderer.material.HasProperty("_Color")) {
                    Color col = renderer.material.color;
                    col.a = alpha;
                    renderer.material.color = col;
                }
            }
        }

        /// <summary>
        /// Names follow sibling order as "Item 0", "Item 1" and so on, and the stored count is
        /// refreshed so LateUpdate will not rename again until the children change.
        /// </summary>
        void RenameChildren() {
            int i = 0;
            foreach (Transform child in transform) {
                child.name = "Item " + i++;
            }
            lastChildCount = transform.childCount;
        }
    }
}
