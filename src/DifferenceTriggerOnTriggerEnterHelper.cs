/*
 * Handles a click on one difference area. It removes itself and its collider so the area stops
 * reacting, starts its child renderer helper with no delay, and then tells the parent controller
 * the difference was found.
 */
using UnityEngine;

public class DifferenceTriggerOnTriggerEnterHelper : InputHandler
{
    //----------------------------------------------------
    //  CONTENT:
    //----------------------------------------------------

    //----------------------------------------------------
    //  PUBLIC METHODS
    //----------------------------------------------------

    //  CONSTRUCTOR
    // none

    //  PUBLIC METHODS

    //  PRIVATE METHODS
    public override void OnMouseClick()
    {
        DestroyObject(this);
        DestroyObject(collider);
        DifferenceTriggerRendererHelper rendererHelper = (DifferenceTriggerRendererHelper)transform.GetComponentInChildren(typeof(DifferenceTriggerRendererHelper));
        rendererHelper.OnDifferenceFound(0.0f);
        transform.parent.SendMessage("DifferenceFound");
    }

    /// <summary>
    /// Reached through the parent's broadcast, so the helper on the unclicked area also removes
    /// itself.
    /// </summary>
    private void OnDifferenceFound()
    {
        DestroyObject(this);
    }
}
