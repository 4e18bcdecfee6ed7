/*
 * Loads a scene by name, at once or after a delay, and either blocking or asynchronously, when run
 * against a target object.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Impossible.UI {

    public class LoadLevelAction : Action {
        
        // option properties for the GUI
        public string levelName;
        public float delay;
        public bool asynchronous;
        
        public LoadLevelAction() : base() { }

        /// <summary>
        /// A nonzero delay runs the load as a coroutine on the target's first MonoBehaviour, which
        /// must exist; that coroutine stops if the object is destroyed or deactivated before the
        /// wait ends.
        /// </summary>
        public override void Execute(GameObject target)
        {    
            if (delay != 0.0f) {
                target.GetComponent<MonoBehaviour>().StartCoroutine(ExecuteDelayed());
            }
            else if (asynchronous) {
                Application.LoadLevelAsync(levelName);
            }
            else {
                Application.LoadLevel(levelName);
            }
        }        
        
        IEnumerator ExecuteDelayed() {
            yield return new WaitForSeconds(delay);
            if (asynchronous) {
                Application.LoadLevelAsync(levelName);
            }
            else {
                Application.LoadLevel(levelName);
            }
        }
    }

}
