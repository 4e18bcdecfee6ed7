/*
 * Opens a URL through Application.OpenURL, either at once or after a delay timed by a coroutine on
 * the target.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Impossible.UI {

    public class OpenBrowserUrlAction : Action {
        
        // option properties for the GUI
        public string url;
        public float delay;
        
        public OpenBrowserUrlAction() : base() { }

        public override void Execute(GameObject target)
        {    
            // With a nonzero delay the target must carry a MonoBehaviour to host the waiting
            // coroutine.
            if (delay != 0.0f) {
                target.GetComponent<MonoBehaviour>().StartCoroutine(ExecuteDelayed());
            }
            else {
                Application.OpenURL(url);
            }
        }        
        
        IEnumerator ExecuteDelayed() {
            yield return new WaitForSeconds(delay);
            Application.OpenURL(url);
        }
    }
}
