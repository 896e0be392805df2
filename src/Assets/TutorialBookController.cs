/*
 * Shows each tutorial that ProfilesDatabase allows, in array order and one at a time. For each one
 * it copies the descriptor, adds the copy as an overlay, registers for input, runs the book's
 * show, update and close coroutines, then unregisters and destroys the copy.
 */
using UnityEngine;
using System.Collections;

public class TutorialBookController : BookController
{	
    public TutorialDescriptor[] tutorials;

    protected override void Start()
    {
        base.Start();
        behaviour = Behaviour.CloseOnClick;
    }

    public IEnumerator ShowTutorialCoroutine( )
    {
        for( int i = 0; i < tutorials.Length; ++i )
        {
            TutorialDescriptor tutorial = tutorials[ i ];

            // Tutorials for which ShowTutorial returns false are skipped.
            if( ProfilesDatabase.instance.ShowTutorial( tutorial ))
            {
                // Textures come from the original descriptor, and the overlay comes from the copy
                // made below.
                tutorial.FetchFullScreenTextures( out fullScreenTextures );

                LevelTransitionsController.references.guiController.RegisterInputHandler( this, true );
                GameObject tutorialCopy = (GameObject)Instantiate( tutorial.gameObject );
                bookOverlays.Add( tutorialCopy.GetComponent( typeof( TutorialDescriptor )) as IBookOverlay );

                yield return StartCoroutine( ShowBookCoroutine( ));
                yield return StartCoroutine( UpdateBookContents( ));
                yield return StartCoroutine( CloseBookCoroutine( ));

                LevelTransitionsController.references.guiController.UnregisterInputHandler( this );

                // destroy the instance
                DestroyObject( tutorialCopy );
            }
        }
    }
}
