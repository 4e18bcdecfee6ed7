using System.Collections.Generic;
using UnityEngine;

using Impossible.Input;

namespace Impossible.UI {

    public class ActionButton : Button {

        public List<Pair> pairs;

        [System.Serializable]
        public class Pair {
            public GameObject target;
            public Action action;
        }

        public ActionButton() : base() {}

        public override void Start () {
            base.Start();
            // The handler is added in Start, so actions only run for clicks after Start.
            Click += HandleClick;            
        }

        // <summary>
        // Handles a standard button click by executing each action on its target
        // (or on this button's game object when no target is set.)
        // </summary>
        public void HandleClick(Button sender)
        {
            foreach (Pair p in pairs) {
                // A null target means the button's own object; a null action throws and skips the
                // pairs after it.
                p.action.Execute(p.target == null ? this.gameObject : p.target);
            }
        }             
    }

}
