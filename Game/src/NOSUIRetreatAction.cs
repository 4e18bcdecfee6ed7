/*
 * UI action that makes the NOSUIScene on the target object step back in the flow and load the
 * previous scene.
 */
using Impossible.UI;
using Impossible.Game;
using Impossible.Audio;
using Impossible.Engine;
using JsonFx.Json.Impossible;
using UnityEngine;

public class NOSUIRetreatAction : Impossible.UI.Action
{
    #region Constructors
    public NOSUIRetreatAction() : base() { }
    #endregion
    #region Public Operators
    public override void Execute(GameObject target)
    {
        // The target must carry a NOSUIScene component.
        target.GetComponent<NOSUIScene>().RetreatAndLoadScene();
    }
    #endregion
}
