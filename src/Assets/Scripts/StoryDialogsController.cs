/*
 * Finds story dialogs by chapter in two arrays, one for level start and one for level end, and
 * plays them as coroutines. Each Has method and its Trigger partner use the same linear search.
 * The first non-null entry whose storyPhase equals the chapter wins, so later duplicates are
 * ignored.
 */
using System.Collections;
using UnityEngine;

public class StoryDialogsController : MonoBehaviour {
	public InGameDialogController[] storyOnStartLevelDialogs;
	public InGameDialogController[] storyOnEndLevelDialogs;

	public bool HasOnStartLevelDialogForChapter(int chapter) {
		Utilities.DebugLog("Checking if chapter " + chapter + " has story dialog present...");
		for (int i = 0; i < storyOnStartLevelDialogs.Length; i++) {
			if (storyOnStartLevelDialogs[i] != null
			   && storyOnStartLevelDialogs[i].storyPhase == chapter) {
				Utilities.DebugLog("Story dialog present!");
				return true;
			}
		}
		Utilities.DebugLog("Story dialog not found...");
		return false;
	}

	public IEnumerator TriggerOnStartLevelDialogForChapter(int chapter) {
		Utilities.DebugLog("Triggering story dialog on level start for chapter " + chapter);

		InGameDialogController dialogController = null;
		for (int i = 0; i < storyOnStartLevelDialogs.Length; i++) {
			if (storyOnStartLevelDialogs[i] != null
			   && storyOnStartLevelDialogs[i].storyPhase == chapter) {
				dialogController = storyOnStartLevelDialogs[i];
				break;
			}
		}

		// When a dialog is found, the caller waits until it finishes. Otherwise the coroutine
		// yields once and ends, so callers can yield on it either way.
		if(dialogController != null)
			yield return StartCoroutine(dialogController.TriggerDialogCoroutine());
		else
			yield return 0;
	}

	public bool HasOnEndLevelDialogForChapter(int chapter) {
		for (int i = 0; i < storyOnEndLevelDialogs.Length; i++) {
			if (storyOnEndLevelDialogs[i] != null
			   && storyOnEndLevelDialogs[i].storyPhase == chapter) {
				return true;
			}
		}
		return false;
	}
	
	public IEnumerator TriggerOnEndLevelDialogForChapter(int chapter) {
		InGameDialogController dialogController = null;
		for (int i = 0; i < storyOnEndLevelDialogs.Length; i++) {
			if (storyOnEndLevelDialogs[i] != null
			   && storyOnEndLevelDialogs[i].storyPhase == chapter) {
				dialogController = storyOnEndLevelDialogs[i];
				break;
			}
		}
		
		if(dialogController != null)
			yield return StartCoroutine(dialogController.TriggerDialogCoroutine());
		else
			yield return 0;
	}
}
