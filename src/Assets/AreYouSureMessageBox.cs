/// <summary>
/// Shows a message box with "Yes" and "No" options
/// </summary>

using UnityEngine;

/// <summary>
/// Modal yes/no confirmation. Ask opens it, Update runs the fade state machine, OnGUI draws it and
/// records the choice, and AreYouSureClosed reports the result once the fade-out ends.
/// </summary>
public class AreYouSureMessageBox : InputHandler
{
	/// <summary>
	/// Set in Awake, so the most recently awakened instance wins.
	/// </summary>
	public static AreYouSureMessageBox instance;

	public GUISkin skin;
	string areYouSureText;
	float controlEventTime;
	public enum eResult {Undefined, Yes, No};
	public enum eControlState {Invisible, FadingIn, Visible, FadingOut };

    public delegate void AreYouSureClosedDelegate( eResult r );
    /// <summary>
    /// Invoked once with the result when the box reaches Invisible, then set to null. Each Ask
    /// therefore needs its listeners subscribed again.
    /// </summary>
    public event AreYouSureClosedDelegate AreYouSureClosed;

	eControlState state;
    public eResult result;
	float guiAlpha;
	
	/// <summary>
	/// Rects are in 1024x768 reference coordinates: r is the dialog box, r2 and r3 are the yes and
	/// no buttons, and r4 covers the whole Constants screen size.
	/// </summary>
	Rect r = new Rect(256, 256, 512, 256), r2 = new Rect(408, 420, 64, 64), r3 = new Rect(552, 420, 64, 64), r4 = new Rect(0, 0, Constants.screenWidth, Constants.screenHeight);
	string oldTooltip;
	
	/// <summary>
	/// Records when the state changed, because both fades measure elapsed time from this moment.
	/// </summary>
	void StartState( eControlState s ){
		controlEventTime = Time.timeSinceLevelLoad;
		state = s;
	}
	
	void Awake(){
		instance = this;
	}
	
	/// <summary>
	/// Stays disabled, so Update and OnGUI do nothing until Ask enables it.
	/// </summary>
	void Start () {
		this.enabled = false;
	}
	
	/// <summary>
	/// Each step here has a counterpart in Update: modalsActive is decremented when the fade-out
	/// ends, and the handler is unregistered and the blockade popped in the Invisible case.
	/// </summary>
	public void Ask( ){
		result = eResult.Undefined;
      	areYouSureText = LocManager.GetTextBySTRID( ( int )STRINGS.ARE_YOU_SURE_TO_DELETE );
        LevelTransitionsController.references.guiController.RegisterInputHandler( this, true );
		
		StartState( eControlState.FadingIn ); 

		this.enabled = true;
		
		GUICollider.instance.PushBlockade();
		modalsActive++;
	}
	
	void Update () {
		switch( state )
		{
		case eControlState.FadingIn:
			// Fade factor is elapsed time times 3. At 0.2 s alpha is 0.6, and after 0.3 s it
			// passes 0.9 and snaps to fully visible.
			guiAlpha = Mathf.Lerp( 0.0f, 1.0f, (Time.timeSinceLevelLoad - controlEventTime) * 3.0f );
			if( guiAlpha > 0.9f )
			{
				guiAlpha = 1.0f;
				StartState( eControlState.Visible );
			}
			break;
		case eControlState.FadingOut:
			// Mirror of the fade-in: it drops below 0.1 after about 0.3 s.
			guiAlpha = Mathf.Lerp( 1.0f, 0.0f, (Time.timeSinceLevelLoad - controlEventTime) * 3.0f );
			if( guiAlpha < 0.1f )
			{
				guiAlpha = 0.0f;
				StartState( eControlState.Invisible );
				modalsActive--;
			}
			break;
		// Reached on the Update after the fade-out finishes and runs once, since it disables the
		// component. The result is reset after the callback, so listeners must use the argument
		// they receive.
		case eControlState.Invisible:
            LevelTransitionsController.references.guiController.UnregisterInputHandler( this );
            if( AreYouSureClosed != null )
                AreYouSureClosed( result );
            AreYouSureClosed = null;
            result = eResult.Undefined;
            this.enabled = false;
			GUICollider.instance.PopBlockade();
			break;
		}
	}	

    void OnGUI( ){
        ResolutionController.BeginGui();

		GUI.depth = 1;
        // The original GUI color is kept and restored after drawing, so the alpha applies only to
        // this dialog.
        Color c = GUI.color;
		Color tmpC = c;
		tmpC.a = guiAlpha;
		GUI.color = tmpC;
		
		GUI.Box( r, areYouSureText + "\n\n", skin.customStyles[ (int)GUICustomStyles.ARE_YOU_SURE_MB_BOX ] );
		// The tooltips "yes" and "no" identify the hovered button for the sounds below.
		if( GUI.Button( r2, new GUIContent( "", "yes" ), skin.customStyles[ (int)GUICustomStyles.YES_BTN ] ) )
		{
            result = eResult.Yes;
			StartState( eControlState.FadingOut );
		}
		if( GUI.Button( r3, new GUIContent( "", "no" ), skin.customStyles[ (int)GUICustomStyles.NO_BTN ]))
		{
            result = eResult.No;
			StartState( eControlState.FadingOut );
		}		
		// Full-screen background button; its click result is ignored.
		GUI.Button( r4, "", skin.customStyles[ (int)GUICustomStyles.BG_BTN ]);
		
		GUI.color = c;
		// On repaint, a change to a non-empty tooltip plays the hover sound, at pitch 0.7 for "no"
		// and 1.5 otherwise.
		if( Event.current.type == EventType.Repaint )
		{
			if( oldTooltip != GUI.tooltip &&
				GUI.tooltip != "" )
			{
				LevelTransitionsController.references.commonAudioController.TriggerEvent( "ButtonHover", (GUI.tooltip == "no") ? 0.7f : 1.5f );
			}
		}
		
		// A click sound plays when an earlier control used this event while the pointer was over a
		// button at the last repaint.
		if( Event.current.type == EventType.Used )
		{
			if( oldTooltip != "" )
			{
				LevelTransitionsController.references.commonAudioController.TriggerEvent( "ButtonClick" );
			}
		}
		
		if( Event.current.type == EventType.Repaint )
		{
			oldTooltip = GUI.tooltip;
		}

		// Consumes every event, so later GUI code sees it as Used.
		Event.current.Use();

        ResolutionController.EndGui();
    }
	
    /// <summary>
    /// Escape answers No and returns true to mark the key handled; any other key returns false.
    /// </summary>
    public override bool OnKeyPressed( KeyCode key ){
        if( key == KeyCode.Escape ){
            result = eResult.No;
            StartState( eControlState.FadingOut );
            return true;
        }
        return false;
    }
}
