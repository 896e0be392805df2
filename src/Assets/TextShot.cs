/*
 * Shows full-screen localized text that fades in over 2 s, stays for duration seconds, fades out
 * over 1 s, then calls ForceSkip on its shot controller. Enabling restarts the sequence and
 * disabling stops it; OnGUI draws at the current alpha in every state.
 */
using UnityEngine;

public class TextShot : MonoBehaviour {
	
	enum ControlState {FadingIn, Visible, FadingOut, Inactive };
	
	public LocObject text;
	public ComicShotController myShotController;
	public float duration;
	
	ControlState state;
	float stateChangeTime;
	
	float alpha;
	Rect fullScreenRect = new Rect(0, 0, Constants.screenWidth, Constants.screenHeight);
	
	void ChangeState( ControlState newState )
	{
		state = newState;
		stateChangeTime = Time.time;
	}
	
	void OnEnable(){
		text.GetString();
		ChangeState( ControlState.FadingIn );
	}
	
	void OnDisable(){
		ChangeState( ControlState.Inactive );
	}
	
	void Update () 
	{
		switch( state )
		{
		case ControlState.FadingIn:
		{
			// 0.5 times elapsed reaches 1 at 2 s; at 1 s alpha is 0.5.
			alpha = Mathf.Lerp( 0.0f, 1.0f, 0.5f * ( Time.time - stateChangeTime ));
			if( Time.time - stateChangeTime >= 2.0f )
			{
				ChangeState( ControlState.Visible );		
				alpha = 1.0f;
			}
			break;
		}
		
		case ControlState.FadingOut:
		{
			// The state is not changed here, so ForceSkip is called on every Update until
			// OnDisable sets Inactive.
			alpha = Mathf.Lerp( 1.0f, 0.0f, Time.time - stateChangeTime );			
			if( Time.time - stateChangeTime > 1.0f )
			{
				alpha = 0.0f;
				myShotController.ForceSkip();
			}
			break;
		}
		case ControlState.Visible:
			// duration is measured from the end of the fade-in.
			if( Time.time - stateChangeTime > duration )
			{
				ChangeState( ControlState.FadingOut );
			}
			break;
			
		case ControlState.Inactive:
			break;
		}
	}
	
	void OnGUI(){
		Color tempColor = GUI.color;
		
		Color c = GUI.color;
		c.a = alpha;
		GUI.color = c;
		
		ResolutionController.BeginGui( );
		
		GUI.Label( fullScreenRect, text.GetString(), myShotController.skin.customStyles[ (int)GUICustomStyles.CUTSCENE_COLLECTIBLE_NAME ] );
		
		ResolutionController.EndGui( );
		
		GUI.color = tempColor;
	}
}
