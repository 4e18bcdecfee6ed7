/*
 * Abstract asset type whose subclasses perform one effect on a given game object.
 */
using System;
using UnityEngine;

using Impossible.Animation;

namespace Impossible.UI {
    public abstract class Action : ScriptableObject {

        public abstract void Execute(GameObject target);
    }
    
}
