/*
 * Forwards clicks on this object to the FotoTriggerController on its parent, and at startup
 * enlarges a small collider so it is easier to hit.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class FotoTriggerBoxCollider : InputHandler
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
    // none

    //  PRIVATE METHODS

    private FotoTriggerController fotoTriggerController = null;
    private void Start()
    {
        // Requires a parent that carries FotoTriggerController; OnMouseClick uses this cached
        // reference.
        fotoTriggerController = (FotoTriggerController)transform.parent.GetComponent(typeof(FotoTriggerController));
        BoxCollider bc = (BoxCollider)GetComponent(typeof(BoxCollider));
        if (bc != null)
        {
            Vector3 extents = bc.extents;
            // Only x and z are widened, to a half-size of at least 0.13: extents (0.05, 0.2, 0.3)
            // become (0.13, 0.2, 0.3), with y unchanged.
            extents.x = Mathf.Max(bc.extents.x, 0.13f);
            extents.z = Mathf.Max(bc.extents.z, 0.13f);
            bc.extents = extents;
        }
        else
        {
            // Without a BoxCollider, a SphereCollider's radius is raised to at least 0.15, and
            // larger radii stay as they are.
            SphereCollider sc = (SphereCollider)GetComponent(typeof(SphereCollider));
            if (sc != null)
            {
                sc.radius = Mathf.Max(sc.radius, 0.15f);
            }
        }
    }

    //  IMPLEMENT INPUTHANDLER ABSTRACT METHODS
    public override void OnMouseClick()
    {
        fotoTriggerController.OnMouseClick();
    }
}
