/*
 * Finishes a level: CompleteLevel records progress toward levelToLoadOnCompletion, then a
 * coroutine pauses game logic, disables input, runs the overridable PlayOutro, optionally shows
 * the stage-completed screen, restores input and logic, and finally loads the next level.
 * Subclasses override the virtual hooks; the base versions wait one frame or do nothing.
 */
using UnityEngine;
using System.Collections;

public class LevelController : MonoBehaviour {
	public Texture2D onStageCompletedPicture = null;
	public string levelToLoadOnCompletion;
	public bool stageFinish = false;
	public GameType gameType = GameType.SINGLE_PLAYER;
	public ServerData serverData;
	
	public virtual void CompleteLevel() {
		// Store progress
		StoreNewLevelProgress(levelToLoadOnCompletion);
		
		// Progress is written at once; the load itself only happens at the coroutine's end, after
		// the outro and picture.
		StartCoroutine(CompleteLevelCoroutine());
	}	
	
	protected IEnumerator CompleteLevelCoroutine() {
		// Pause levels
		LevelTransitionsController.references.TriggerLogicPause(true);
		
		// Disable input
		OnPreLevelCompleted();
		
		// Fade to white
		yield return StartCoroutine(PlayOutro());
		
		// A set picture only switches the completed screen on; the texture is not passed along,
		// only stageFinish.
		if (onStageCompletedPicture != null) {
			// Fade to Stage Completed picture
			yield return StartCoroutine(LevelTransitionsController.references.guiController.ShowStageCompletedCoroutine(stageFinish));
		}
		
		// Enable input
		OnPostLevelCompleted();
	
		// Unpause the game
		LevelTransitionsController.references.TriggerLogicPause(false);
		
		// Load next scene
		LevelTransitionsController.references.levelTransitions.LoadLevel(levelToLoadOnCompletion);
	}
	
	protected void OnPreLevelCompleted() {
		LevelTransitionsController.references.TriggerEnableInput(false);
	}
	
	protected void OnPostLevelCompleted() {
		LevelTransitionsController.references.TriggerEnableInput(true); 
	}
		
	// Transition to next stage.
	protected virtual IEnumerator PlayOutro() {
		// Wait one frame
		yield return 0;
	}
	
	/// <summary>
	/// The default phase-end hook waits one frame and ends; overrides supply real behaviour.
	/// </summary>
	public virtual IEnumerator OnEndPhaseCoroutine(int newPhase) {
		yield return 0;
	}
	
	public virtual void PerformHint() {
		
	}
	
	public virtual void StoreNewLevelProgress(string levelName) {
		// Store completation in next level
		ProfilesDatabase.instance.LevelChanged(levelName);
	}
	
	public virtual void StoreProgressOnPhaseChanged(int newPhase, bool levelCompleted, string newLevelName) {
		ProfilesDatabase.instance.OnPhaseChanged(newPhase, levelCompleted, newLevelName);
	}
	
}
