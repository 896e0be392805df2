/*
 * Two global static switches: surveyBuild defaults off, surveyOnQuit on.
 */
using UnityEngine;

public class SurveyManager {
	public static bool surveyBuild = false;

	public static bool surveyOnQuit = true;
}
