/*
 * Runs the main-menu intro once the level starts. Start copies the panel prefabs into statics that
 * the menu buttons read, hides the enableOnCutsceneEnd objects and subscribes to LevelStarted. The
 * first LevelStarted unsubscribes itself and starts the Play coroutine. For the profile named
 * "Player 1", Play animates the scenery, logo, road sign and two selection blinks, then re-enables
 * the hidden objects and opens the name prompt. A Yes answer there creates and activates a new
 * profile. For any other profile, Play only re-enables the objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenuController : NoProgressLevelController
{
	// prefabs
	public Object comicBrowserPanelPrefab;
	public Object profilePanelPrefab;
	public Object optionsPanelPrefab;
	public Object helpPanelPrefab;

	// same prefab sotred as a static instace variable for easy access
	public static Object sComicBrowserPanelPrefab;
	public static Object sProfilePanelPrefab;
	public static Object sOptionsPanelPrefab;
	public static Object sHelpPanelPrefab;

	// scene objects
	public Transform cliff;
	public Transform city;
	public Transform mountains;
	public Transform sky;
	public MeshRenderer logoRenderer;
	public Transform roadSign;
	public GameObject[] enableOnCutsceneEnd;

	// Use this for initialization
	void Start()
	{
		sComicBrowserPanelPrefab = comicBrowserPanelPrefab;
		sProfilePanelPrefab = profilePanelPrefab;
		sOptionsPanelPrefab = optionsPanelPrefab;
		sHelpPanelPrefab = helpPanelPrefab;
		LevelTransitionsController.references.LevelStarted += OnLevelStarted;

		// hide these controls at game start
		foreach(GameObject g in enableOnCutsceneEnd)
		{
			g.SetActiveRecursively(false);
		}
	}

	private void OnLevelStarted(int phaseNumber)
	{
		// Unsubscribing first means the intro runs only on the first LevelStarted event this
		// controller receives.
		LevelTransitionsController.references.LevelStarted -= OnLevelStarted;

		StartCoroutine(Play());
	}

	IEnumerator Play()
	{
		FactorComponent fac;

		ProfileDesc p = ProfilesDatabase.instance.GetActiveProfile();

		if (p.name == "Player 1")
		{
			// All four layers start 50 units up and tilted 90 degrees about X, then swing down
			// together to the origin with zero rotation.
			cliff.localPosition = new Vector3(0f, 50f, 0f);
			city.localPosition = new Vector3(0f, 50f, 0f);
			mountains.localPosition = new Vector3(0f, 50f, 0f);
			sky.localPosition = new Vector3(0f, 50f, 0f);

			cliff.eulerAngles = new Vector3(90f, 0f, 0f);
			city.eulerAngles = new Vector3(90f, 0f, 0f);
			mountains.eulerAngles = new Vector3(90f, 0f, 0f);
			sky.eulerAngles = new Vector3(90f, 0f, 0f);

			Vector3 start = cliff.localPosition;
			Vector3 end = new Vector3(0f, 0f, 0f);

			Vector3 startR = cliff.eulerAngles;
			Vector3 endR = new Vector3(0f, 0f, 0f);

			// One factor drives both position and rotation, so the four layers move in lockstep.
			fac = new FactorComponent(5f);
			while (!fac.IsFinished)
			{
				cliff.localPosition = Vector3.Lerp(start, end, fac.Factor);
				city.localPosition = Vector3.Lerp(start, end, fac.Factor);
				mountains.localPosition = Vector3.Lerp(start, end, fac.Factor);
				sky.localPosition = Vector3.Lerp(start, end, fac.Factor);

				cliff.eulerAngles = Vector3.Lerp(startR, endR, fac.Factor);
				city.eulerAngles = Vector3.Lerp(startR, endR, fac.Factor);
				mountains.eulerAngles = Vector3.Lerp(startR, endR, fac.Factor);
				sky.eulerAngles = Vector3.Lerp(startR, endR, fac.Factor);
				yield return null;
			}

			// The logo shader's voffset is read as the start and slid to zero. Using material
			// rather than sharedMaterial gives this renderer its own material instance.
			start = logoRenderer.material.GetVector("voffset");
			end = new Vector3(0f, 0f, 0f);

			fac = new FactorComponent(0.5f);
			while (!fac.IsFinished)
			{
				logoRenderer.material.SetVector("voffset", Vector3.Lerp(start, end, fac.Factor));
				yield return null;
			}

			// Idle pause of about one second of game time before the road sign turns.
			for (float timer = 0f; timer < 1f; timer += Time.deltaTime)
			{
				yield return null;
			}

			Vector3 roadStart = roadSign.transform.localEulerAngles;
			Vector3 roadEnd = new Vector3(0f, 0f, 0f);

			fac = new FactorComponent(3.5f);
			while (!fac.IsFinished)
			{
				roadSign.transform.localEulerAngles = Vector3.Lerp(roadStart, roadEnd, fac.Factor);

				yield return null;
			}

			foreach (GameObject g in enableOnCutsceneEnd)
			{
				g.SetActiveRecursively(true);
			}

			Object needlePrefab = LevelTransitionsController.references.guiController.needlePrefab;
			GameObject needle1 = (GameObject)Instantiate(needlePrefab);
			GameObject needle2 = (GameObject)Instantiate(needlePrefab);

			// Both selection materials are shared, so setting _Alpha to 0 hides every renderer
			// that uses them. SELECT00's material is kept in mat for the blink.
			Material mat = GameObject.Find("SELECT00").transform.GetChild(0).renderer.sharedMaterial;
			mat.SetFloat("_Alpha", 0f);
			GameObject.Find("SELECT01").transform.GetChild(0).renderer.sharedMaterial.SetFloat("_Alpha", 0f);

			float blinkDuration = 0.2f;
			float blinkStartTime = Time.timeSinceLevelLoad;
			// Runs once as 0.2 s ramps of up, down, up, down, up, so SELECT00 blinks twice and
			// ends at alpha 1.
			for (int i = 0; i < 1; i++)
			{
				while (Time.timeSinceLevelLoad - blinkStartTime < blinkDuration)
				{
					// For example, 0.1 s into a ramp gives 0.1 / 0.2 = 0.5 alpha.
					mat.SetFloat("_Alpha", (Time.timeSinceLevelLoad - blinkStartTime) / blinkDuration);
					yield return null;
				}

				blinkStartTime = Time.timeSinceLevelLoad;
				while (Time.timeSinceLevelLoad - blinkStartTime < blinkDuration)
				{
					mat.SetFloat("_Alpha", 1f - (Time.timeSinceLevelLoad - blinkStartTime) / blinkDuration);
					yield return null;
				}

				blinkStartTime = Time.timeSinceLevelLoad;
				while (Time.timeSinceLevelLoad - blinkStartTime < blinkDuration)
				{
					mat.SetFloat("_Alpha", (Time.timeSinceLevelLoad - blinkStartTime) / blinkDuration);
					yield return null;
				}

				blinkStartTime = Time.timeSinceLevelLoad;
				while (Time.timeSinceLevelLoad - blinkStartTime < blinkDuration)
				{
					mat.SetFloat("_Alpha", 1f - (Time.timeSinceLevelLoad - blinkStartTime) / blinkDuration);
					yield return null;
				}

				blinkStartTime = Time.timeSinceLevelLoad;
				while (Time.timeSinceLevelLoad - blinkStartTime < blinkDuration)
				{
					mat.SetFloat("_Alpha", (Time.timeSinceLevelLoad - blinkStartTime) / blinkDuration);
					yield return null;
				}
				mat.SetFloat("_Alpha", 1f);
			}

			// One more 0.2 s ramp from 0. SELECT00 is written until the factor exceeds 0.5, then
			// mat is swapped, so the remaining frames and the final 1 go to SELECT01's material.
			blinkStartTime = Time.timeSinceLevelLoad;
			while (Time.timeSinceLevelLoad - blinkStartTime < blinkDuration)
			{
				float ff = (Time.timeSinceLevelLoad - blinkStartTime) / blinkDuration;
				mat.SetFloat("_Alpha", ff);
				if (ff > 0.5f)
				{
					mat = GameObject.Find("SELECT01").transform.GetChild(0).renderer.sharedMaterial;
				}
				yield return null;
			}
			mat.SetFloat("_Alpha", 1f);

			// Subscribes before Ask so the closing result reaches EnterNameResult.
			EnterProfileNameBox.instance.EnterProfileNameBoxClosed += EnterNameResult;
			EnterProfileNameBox.instance.Ask();
		}
		else
		{
			foreach (GameObject g in enableOnCutsceneEnd)
			{
				g.SetActiveRecursively(true);
			}
		}
	}

	/// <summary>
	/// Only Yes creates a profile from the entered text, makes it active and pushes the name
	/// straight to the MainMenuProfilesButton label. Any other result changes nothing.
	/// </summary>
	private void EnterNameResult(EnterProfileNameBox.eResult r)
	{
		if (r == EnterProfileNameBox.eResult.Yes)
		{
			string name = EnterProfileNameBox.instance.enteredText;
			ProfilesDatabase.instance.CreateNewProfile(name);
			ProfilesDatabase.instance.SetProfileActive(name);

			MainMenuProfilesButton obj = (MainMenuProfilesButton)FindObjectOfType(typeof(MainMenuProfilesButton));
			obj.OnActiveProfileChanged(name);
		}
	}
}
