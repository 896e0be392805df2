/*
 * Overrides the outro to choose the comic scene for the active profile's current chapter. It sets
 * that scene as the one to load on completion and stores it as the profile's comic progress, then
 * yields once.
 */
using System.Collections;
using UnityEngine;

public class StoryDrivenComicLevelController : IntroController {

	protected override IEnumerator PlayOutro() {
		ProfileDesc activeProfile = ProfilesDatabase.instance.GetActiveProfile();
		string sceneToLoad = ComicDatabase.instance.GetComicSceneNameForChapter(activeProfile.currentChapter);
		Utilities.DebugLog("Story driven comic level controller requesting to load: " + sceneToLoad);
		levelToLoadOnCompletion = sceneToLoad;
		ProfilesDatabase.instance.StoreComicProgress(sceneToLoad);
		yield return 0;
	}
}
