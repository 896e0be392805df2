/*
 * Draws a full-screen texture whose alpha is fadePercentage and animates that value toward a
 * target level. Each fade call stops the running FadeCoroutine by name and restarts it from the
 * current level, so a new fade continues from where the last one stopped. The static
 * guiFadeMultiplier is kept at one minus the level.
 */
using UnityEngine;
using System.Collections;

public class FadeController : MonoBehaviour {
	private Rect fullScreenRect ;
	public int depth = 0;
	public float fadePercentage = 0;
	public Texture2D fadeTexture;
	
	public static float guiFadeMultiplier = 1f;

	private float targetFade;
	private float initialFade;
	private bool isFading;
	
	/// <summary>
	/// The rect is resized before the early return so it follows the window size; at level zero
	/// nothing is drawn and guiFadeMultiplier is left as it was.
	/// </summary>
	public void OnGUI() {
  		fullScreenRect.width = Screen.width;
      	fullScreenRect.height = Screen.height;
		
      	if(fadePercentage == 0)
        	return;

       	GUI.depth=depth;
       	Color guiColor = GUI.color;
       	guiColor.a = fadePercentage;
       	GUI.color = guiColor;
       
       	GUI.DrawTexture(fullScreenRect, fadeTexture);
		
		if(isFading) guiFadeMultiplier = 1f - fadePercentage;
    }
	
	public void FadeToBlack() {
		FadeToBlack(0.5f);
	}
	
	public void FadeToBlack(float seconds) {
		Utilities.DebugLog("FadeToBlack("+seconds+")");
		
		// When the screen is already fully black, the level is simply set instead of starting a
		// fade.
		if(fadePercentage == 1) {
			Debug.LogWarning("FadeToBlack called with fadePercentage == "+fadePercentage);
			SetFade(1);
			return;
		}
		
		// The string form of StartCoroutine is what lets StopCoroutine cancel a running fade by
		// name.
		StopCoroutine("FadeCoroutine");
		initialFade = fadePercentage;
		targetFade = 1;
		StartCoroutine("FadeCoroutine", seconds);
	}
	
	public void FadeTo(float fadeLevel, float time) {
		Utilities.DebugLog("FadeTo("+fadeLevel+", "+time+")");
		
		StopCoroutine("FadeCoroutine");
		initialFade = fadePercentage;
		targetFade = fadeLevel;
		StartCoroutine("FadeCoroutine", time);
	}
	
	public void FadeFromBlack() {
		FadeFromBlack(0.5f);
	}
	
	public void FadeFromBlack(float seconds) {
		Utilities.DebugLog("FadeFromBlack( "+seconds+" )");
		
		if(fadePercentage == 0) {
			Utilities.DebugLog("FadeFromBlack called with fadePercentage == "+fadePercentage);
			SetFade(0);
			return;
		}
		
		StopCoroutine("FadeCoroutine");
		initialFade = fadePercentage;
		targetFade = 0;
		StartCoroutine("FadeCoroutine", seconds);
	}
	
	public void SetFade(float fadeLevel) {
		Utilities.DebugLog("SetFade ("+fadeLevel+") called");

		this.fadePercentage = fadeLevel;
		guiFadeMultiplier = 1f - fadePercentage;
	}

	public bool GetIsFading() {
		return isFading;
	}
	
	IEnumerator FadeCoroutine(float time) {
		isFading = true;
		float currentTime = 0;
		// Example: fading from 0 to 1 over 0.5 s gives a level of 0.5 after 0.25 s; with a time of
		// zero the loop is skipped and the target is set at once.
		while(currentTime<time) {
			currentTime+=Time.deltaTime;
			fadePercentage = Mathf.Lerp(initialFade, targetFade, currentTime/time);
			yield return 0;
		}
		fadePercentage = targetFade;
		guiFadeMultiplier = 1f - fadePercentage;
		isFading = false;
	}
}
