using UnityEngine;

public class SurveyLevelController : LevelController
{
	// Unity native functions

	void Start()
	{
		// The flag is static, so it is reset each time this level starts.
		SurveyManager.surveyOnQuit = false;
	}
}
