/*
 * Shows one panel through BookController's show, update and close coroutines, then destroys
 * itself. ShowPanel instantiates a copy of panelDescriptor, adds its overlay or the master panel's
 * overlay, fetches the full-screen textures and keeps this registered as an input handler until
 * the book closes. OnGUI adds hover and click sounds while modalsActive is zero, giving each
 * tooltip its own random pitch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BookPanelController : BookController
{
    public PanelDescriptor panelDescriptor;
    /// <summary>
    /// Copied into the inherited behaviour in Start.
    /// </summary>
    public Behaviour closeBehaviour = Behaviour.DontClose;
    string oldTooltip = "";
    OneShotAudioController oneShotAudioController;
    /// <summary>
    /// Pitch per tooltip, chosen once, so a given button always sounds the same for this object's
    /// lifetime.
    /// </summary>
    Dictionary<string, float> pitches = new Dictionary<string, float>( );

    protected override void Start()
    {
        base.Start();
        behaviour = closeBehaviour;
        oneShotAudioController = (OneShotAudioController)GetComponent( typeof( OneShotAudioController ));
    }

    /// <summary>
    /// Must run as a coroutine. The show, update and close coroutines each finish before the next
    /// one starts.
    /// </summary>
    public IEnumerator ShowPanel()
    {
        GameObject panelDescriptorCopy = (GameObject)Instantiate( panelDescriptor.gameObject );
        PanelDescriptor descriptorCopy = (PanelDescriptor)panelDescriptorCopy.GetComponent( typeof( PanelDescriptor ));
        
        // A master copy becomes masterOverlay, and both the overlay and the textures come from its
        // master panel. Otherwise the copy is the overlay and the textures come from the original
        // descriptor.
        if( descriptorCopy.masterOverlay )
        {
            masterOverlay = descriptorCopy as IBookOverlay;
            bookOverlays.Add( descriptorCopy.FetchOverlayForMasterPanel( ));
            ( descriptorCopy.FetchOverlayForMasterPanel( ) as IBookTextureContainer ).FetchFullScreenTextures( out fullScreenTextures );
        }
        else
        {
            bookOverlays.Add( descriptorCopy as IBookOverlay );
            panelDescriptor.FetchFullScreenTextures( out fullScreenTextures );
        }

        LevelTransitionsController.references.guiController.RegisterInputHandler( this, true );

        yield return StartCoroutine( ShowBookCoroutine( ));
        yield return StartCoroutine( UpdateBookContents( ));
        yield return StartCoroutine( CloseBookCoroutine( ));

        LevelTransitionsController.references.guiController.UnregisterInputHandler( this );

        // destroy the instance
        DestroyObject( panelDescriptorCopy );
        // Destroying its own GameObject makes each controller single-use.
        DestroyObject( this.gameObject );
    }

    protected override void OnGUI()
    {
        // Captured before base.OnGUI runs, so the checks below see the event type on entry even if
        // the base uses the event.
        EventType et = Event.current.type;

        base.OnGUI( );

        string tooltip = GUI.tooltip;

        if( modalsActive == 0 && et == EventType.Repaint && oldTooltip != tooltip
            && tooltip != "" )
        {
            // The first time a tooltip is seen, it gets a pitch between 0.5 and 1.5.
            if( !pitches.ContainsKey( GUI.tooltip ))
                pitches.Add( GUI.tooltip, UnityEngine.Random.Range( 0.5f, 1.5f ));

            oneShotAudioController.TriggerEvent( "ButtonHover", pitches[ GUI.tooltip ]);
            oldTooltip = tooltip;
        }

        // A nonzero hotControl on MouseDown means a control has taken the mouse, so a click sound
        // plays.
        if( modalsActive == 0 && et == EventType.MouseDown && GUIUtility.hotControl != 0 )
        {
            oneShotAudioController.TriggerEvent( "ButtonClick" );
            oldTooltip = tooltip;
        }
    }
}
