/*
 * Shows a full-screen loading overlay with a progress bar, the name of the level being loaded and
 * three spinning icons. StartProgress resets the bar, blocks input through GUICollider and
 * InputHandler.modalsActive, and starts the fade-in. Update then steps through ControlState each
 * frame, and OnGUI draws everything at the current alpha. Progress is simulated from elapsed time
 * rather than read from the load. StopProgressCoroutine switches to Finished, which rushes the bar
 * to 1, fades out, releases input in ChangeState and deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProgressBarController : MonoBehaviour 
{
	public enum ControlState
	{
		Invisible,
		FadeIn,
		Progress,
		Stopped,
		Finished,
		FadeOut
	}
	
	public Texture2D loadingScreenTexture;
	
	public Texture2D backgroundTexture;
	public Texture2D frameTexture;
	
	public Texture2D barLeftTexture;
	public Texture2D barRightTexture;
	public Texture2D barMiddleTexture;
	public Texture2D maskTexture;
	public Texture2D frameTopTexture;
	public Texture2D notificator;
	
	public GUISkin skin;
	public float offScreenMargin;
	
	float barWidth;
	float barHeight;
	
	float angle;
	float speed;
	float alpha;
	
	public ControlState state;
	
	public static ProgressBarController instance;
	/// <summary>
	/// Recomputed each Update as 1 - alpha: 1 while hidden, 0 while the overlay is fully opaque.
	/// </summary>
	public static float audioMultiplier = 1;	
	
	Rect rect1;
	Rect rect2;
	Rect rect3;
	
	float stateChangeTime;
	
	float progress;
	
	/// <summary>
	/// Progress value at which speed halves and the threshold grows by half; see the Progress case
	/// in Update.
	/// </summary>
	float speedChangeTreshold; 
	
	public void TickProgress(){
	}
	
	void Awake(){
		instance = this;
		fadeTime = 0.5f;
		barWidth = frameTexture.width;
		barHeight = frameTexture.height;
		fullScreenRect = new Rect(0, 0, Constants.screenWidth, Constants.screenHeight);
		// Pieces are centred on x 512 at y 700 in reference coordinates. rect2 is the 40-wide left
		// cap, and rect3 shares the frame's rect for the top layer.
		rect1 = new Rect(512 - barWidth / 2, 700, barWidth, barHeight);
		rect2 = new Rect(512 - barWidth / 2, 700, 40, barHeight);
		rect3 = rect1;
		loadingTextRect = new Rect(0, 650, Constants.screenWidth, 40);
	}
	
	void ChangeState(ControlState newState){
		state = newState;
		stateChangeTime = Time.realtimeSinceStartup;
		// Reaching Invisible releases the blockade and modal count taken in StartProgress, so each
		// StartProgress needs exactly one arrival here.
		if(state == ControlState.Invisible){
			alpha = 0;
			GUICollider.instance.PopBlockade();
			InputHandler.modalsActive--;
		}
	}
	
	string textToDisplayWithLevelName;
	float fadeTime;
	Rect loadingTextRect;
	Rect fullScreenRect;

	public void StartProgress(){
		alpha = 0.0f;
		progress = 0;
		speed = 1;
		speedChangeTreshold = 0.25f;
		
		ChangeState(ControlState.FadeIn);
		
		InputHandler.modalsActive++;
		GUICollider.instance.PushBlockade();
		
		textToDisplayWithLevelName = "";
		// Matches the lowercased scene name; the text stays empty when no level matches.
		foreach(var level in LevelsDatabase.instance.levels){
			if(level.sceneName == LevelTransitionsController.levelBeingLoaded.ToLower()){
				textToDisplayWithLevelName = level.placeName.GetString();
				break;
			}	
		}
		
		gameObject.active = true;
	}

	void Update(){
		switch(state){
			case ControlState.Invisible:
				break;
			case ControlState.FadeIn:
				// Fades use real time, unaffected by Time.timeScale. Lerp clamps alpha to 0..1,
				// and the state switches after a fixed 0.5 s.
				alpha = Mathf.Lerp(0,1, (Time.realtimeSinceStartup - stateChangeTime)/fadeTime);
				if(Time.realtimeSinceStartup - stateChangeTime > 0.5f){
					ChangeState(ControlState.Progress);
				}
				break;
			case ControlState.FadeOut:
				alpha = Mathf.Lerp(1, 0, (Time.realtimeSinceStartup - stateChangeTime)/fadeTime);
				if(Time.realtimeSinceStartup - stateChangeTime > 0.5f){
					ChangeState(ControlState.Invisible);
				}
				break;
			case ControlState.Progress:
				alpha=1.0f;

				// At speed 1 the bar gains 0.1 per second. Thresholds then run 0.25, 0.375,
				// 0.5625, 0.84375, with speed halving at each one, so left alone the bar reaches 1
				// after roughly 60 s.
				progress += Time.deltaTime * 0.1f * speed;
				progress = Mathf.Clamp(progress, 0, 1);

				if(progress > speedChangeTreshold){
					speedChangeTreshold += 0.5f * speedChangeTreshold;
					speed *= 0.5f;
				}
								
				if(progress >= 1){
					ChangeState(ControlState.FadeOut);
					progress = 1;
				}

				break;
			case ControlState.Finished:
				// One-frame state. Speed 4 gives 0.4 per second, and a threshold of 1 can never be
				// exceeded by the clamped progress, so no further halving occurs.
				speed = 4;
				speedChangeTreshold = 1;
				ChangeState(ControlState.Progress);
				break;
			default:
				break;
		}
		
		// Icon spin rate for OnGUI: 100 degrees per second.
		angle += Time.deltaTime * 100;
		if(Time.deltaTime > 0.2f){
		        Debug.LogWarning("Loading bar stalled");
		}

		audioMultiplier = 1 - alpha;
	}
	
	public bool IsProgressComplete(){
		// True only after the bar reaches 1 and the fade-out has finished.
		return progress >= 1 && state == ControlState.Invisible;
	}
	
	public IEnumerator StopProgressCoroutine(){
		ChangeState(ControlState.Finished);
		while(!IsProgressComplete()){
			yield return 0;
		}	  
		gameObject.active = false;
	}

	void PrintOutlineString(Rect rect, string text, float alpha, GUIStyle style)
	{
		Color color = GUI.color;
		Color color2 = Color.black;
		color2.a = alpha;
		GUI.color = color2;
		// Draws black copies at six one-pixel offsets, skipping the centre and both diagonals
		// where i equals j, then white text on top to form an outline.
		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				if (i != j)
				{
					GUI.Label(new Rect(rect.x - 0.5f + i, rect.y - 0.5f + j, rect.width, rect.height), text, style);
				}
			}
		}
		color2 = Color.white;
		color2.a = alpha;
		GUI.color = color2;
		GUI.Label(rect, text, style);
		GUI.color = color;
	}

	void OnGUI(){
		ResolutionController.BeginGui();
		Color color = 		GUI.color;
		
		Color color2 =		GUI.color;
		color2.a = alpha;
		GUI.color = color2;
		
		GUI.depth = -50;
		GUI.DrawTexture(fullScreenRect, loadingScreenTexture);
		
		GUI.DrawTexture(rect1, frameTexture);
		GUI.DrawTexture(rect2, barLeftTexture);	
		
		// The middle strip spans barWidth minus both 40-wide caps, scaled by progress. With
		// barWidth 600 and progress 0.5 it is 260 wide from x 252, and the right cap follows at x
		// 512.
		Rect barRect = new Rect(512-barWidth/2 + 40, 700, progress * (barWidth-80), barHeight);
		GUI.DrawTexture(barRect, barMiddleTexture);	
		
		Rect barRect2 = new Rect(512-barWidth/2 + 40 + progress * (barWidth-80), 700, 40, barHeight);
		GUI.DrawTexture(barRect2, barRightTexture);
		
		GUI.DrawTexture(rect3, frameTopTexture);
		
		PrintOutlineString(loadingTextRect,textToDisplayWithLevelName, alpha, skin.customStyles[13]); 
		
		float currentAngle = angle;
		// Pivots are scaled by the ResolutionController factors, but the rects are not. This first
		// rotation is undone right after the icon is drawn.
		GUIUtility.RotateAroundPivot(currentAngle,new Vector2(ResolutionController.xFactor*(Constants.screenWidth - notificator.width*0.5f - offScreenMargin), ResolutionController.yFactor*(Constants.screenHeight - notificator.height * 0.5f - offScreenMargin)));
		Rect notar = new Rect(Constants.screenWidth - notificator.width - offScreenMargin, Constants.screenHeight - notificator.height - offScreenMargin, notificator.width, notificator.height);
		GUI.DrawTexture(notar, notificator);	
		GUIUtility.RotateAroundPivot(-currentAngle,new Vector2(ResolutionController.xFactor*(Constants.screenWidth - notificator.width*0.5f - offScreenMargin), ResolutionController.yFactor*(Constants.screenHeight - notificator.height * 0.5f - offScreenMargin)));
		
		float angle2 = -angle + 25;
		GUIUtility.RotateAroundPivot(angle2,new Vector2(ResolutionController.xFactor*(Constants.screenWidth - notificator.width*1.4f - offScreenMargin), ResolutionController.yFactor*(Constants.screenHeight - notificator.height * 0.5f - offScreenMargin)));
		Rect notar2 = new Rect(Constants.screenWidth - notificator.width*1.9f - offScreenMargin, Constants.screenHeight - notificator.height - offScreenMargin, notificator.width, notificator.height);
		GUI.DrawTexture(notar2, notificator);	
		
		float angle3 = angle - 25;
		// angle3 is -angle2 about the same pivot, and angle5 likewise cancels angle4. The two
		// outer icons therefore spin opposite to the first, offset by 25 degrees.
		GUIUtility.RotateAroundPivot(angle3,new Vector2(ResolutionController.xFactor*(Constants.screenWidth - notificator.width * 1.4f - offScreenMargin), ResolutionController.yFactor*(Constants.screenHeight - notificator.height * 0.5f - offScreenMargin)));
		
		float angle4 = -angle + 25;
		GUIUtility.RotateAroundPivot(angle4,new Vector2(ResolutionController.xFactor*(Constants.screenWidth - notificator.width*0.5f - offScreenMargin), ResolutionController.yFactor*(Constants.screenHeight - notificator.height * 1.4f - offScreenMargin)));
		Rect notar4 = new Rect(Constants.screenWidth - notificator.width - offScreenMargin, Constants.screenHeight - notificator.height*1.9f - offScreenMargin, notificator.width, notificator.height);
		GUI.DrawTexture(notar4, notificator);	
		
		float angle5 = angle -25;
		GUIUtility.RotateAroundPivot(angle5,new Vector2(ResolutionController.xFactor*(Constants.screenWidth - notificator.width*0.5f - offScreenMargin), ResolutionController.yFactor*(Constants.screenHeight - notificator.height * 1.4f - offScreenMargin)));
		
		GUI.color = color;
		ResolutionController.EndGui();
	}
}
