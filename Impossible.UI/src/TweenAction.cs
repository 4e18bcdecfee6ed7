/*
 * Applies each tween in a list to one target object and reports the longest tween's total time.
 */
using System.Collections.Generic;
using UnityEngine;

using Impossible;
using Impossible.Animation;

namespace Impossible.UI {
    public class TweenAction : Action {
        
        public List<Tween> tweens;

        public override void Execute(GameObject target)
        {
            foreach (Tween tween in tweens) {
                tween.Apply(target);
            }
        }
    
        // <summary>
        // Retrieves the duration of the longest of the tweens.
        // </summary>
        public float MaxTime {
            // Returns 0 for an empty list; each tween's TotalTime is compared, not summed, so
            // overlapping tweens count once.
            get {
                float maxTime = 0;
                foreach (Tween tween in tweens) {
                    maxTime = Mathf.Max(maxTime, tween.TotalTime);
                }
                return maxTime;
            }
        }
    }

}
