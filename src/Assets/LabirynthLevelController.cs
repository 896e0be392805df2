/*
 * Base controller for labyrinth levels: it sets the ambient light, creates an optional roaming
 * skylight, and runs a timed hint. Update drives the skylight through a cycle of Invisible,
 * FadeIn, Visible and FadeOut, timing each state from the moment ChangeSkyLightState last stamped.
 * PerformHint starts a coroutine that brightens the ambient light and fades this object's material
 * in, holds for hintDuration, then fades both back. CompleteLevel also tells the scene's exit
 * marker, if there is one, that the level is finished.
 */
using UnityEngine;
using System.Collections;

public class LabirynthLevelController : LevelController
{
	enum SkylightState { Invisible, FadeIn, Visible, FadeOut }
	
	public GameObject skyLightPrefab;
	GameObject skyLightInstance;
	Transform skyLightTransform;
	ParticleEmitter skyLightEmitter;
	Light skyLight;
	
	LabirynthExitMarker marker;
	
	SkylightState state = SkylightState.Invisible;
	float lastTimeSkyLightStateChanged = 0.0f;
	
	/// <summary>
	/// Hint hold time in seconds; Start scales it by the profile's game mode.
	/// </summary>
	float hintDuration = 7.5f;
	
	public Color ambientColor = Color.black;
	public Color hintColor = Color.white;
	
	Vector3 initialPos = Vector3.zero;
	Vector3 targetPos = Vector3.zero;
	
	// Use this for initialization
	public virtual void Start ()
	{
		RenderSettings.ambientLight = ambientColor;
		
		// Relaxed mode stretches the hold to 7.5 × 1.25 = 9.375 seconds; every other mode keeps
		// 7.5.
		hintDuration *= ProfilesDatabase.instance.GetActiveProfile().mode != ProfileDesc.GameMode.Relaxed ? 1.0f : 1.25f;
		
		if (skyLightPrefab != null)
		{
			Utilities.DebugLog("Instantiating skylight prefab");
			skyLightInstance = Instantiate(skyLightPrefab) as GameObject;
			skyLightInstance.transform.parent = transform;
			skyLight = skyLightInstance.GetComponent(typeof(Light)) as Light;
			// Range 0 keeps the light dark until the first FadeIn.
			skyLight.range = 0f;
			skyLightTransform = skyLightInstance.transform;
			// Parks the skylight 1000 units to the side until its first cycle places it.
			skyLightTransform.position = Vector3.up * 3f + Vector3.right * 1000f;
			skyLightEmitter = skyLightInstance.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
			skyLightEmitter.emit = false;
		}

		marker = FindObjectOfType(typeof(LabirynthExitMarker)) as LabirynthExitMarker;
		
		// Runs after the skylight is created, so it is also forced to per-vertex lighting.
		if (!Utilities.SupportsPixelLights())
		{
			var allLights = FindObjectsOfType(typeof(Light));
			foreach (Light light in allLights)
			{
				light.renderMode = LightRenderMode.ForceVertex;
			}
		}
	}
	
	public override void PerformHint()
	{
		StartCoroutine("HintCoroutine");
	}
	
	public override void CompleteLevel()
	{
		base.CompleteLevel();
		// FindObjectOfType leaves marker null when the scene has no exit marker.
		if (marker != null)
		{
			marker.Finished();
		}
	}
	
	void ChangeSkyLightState(SkylightState newState)
	{
		state = newState;
		// Every state's elapsed time is measured against this stamp.
		lastTimeSkyLightStateChanged = TimerController.timeSinceLevelLoad;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Without a skylight prefab, Update does nothing.
		if (skyLightInstance == null)
		{
			return;
		}
		switch (state)
		{
			case SkylightState.Invisible:
				// The light stays hidden for more than 10 seconds between passes.
				if (TimerController.timeSinceLevelLoad - lastTimeSkyLightStateChanged > 10f)
				{
					// Picks a random horizontal direction; for (1,0,0) the pass runs from (10,3,0)
					// to (-10,3,0).
					Vector3 flatvector = Random.insideUnitSphere;
					flatvector.y = 0f;
					flatvector.Normalize();
					initialPos = flatvector * 10f;
					// The transform sits at height 0 during FadeIn; only initialPos and targetPos
					// are raised to height 3.
					skyLightInstance.transform.position = flatvector * 10f;
					targetPos = -skyLightInstance.transform.position;
					initialPos.y = 3f;
					targetPos.y = 3f;
					skyLightEmitter.emit = true;
					ChangeSkyLightState(SkylightState.FadeIn);	
				}
				break;
				
			case SkylightState.FadeIn:
				// The range grows from 0 to 5 over 1 second, for example 2.5 at 0.5 seconds; Lerp
				// clamps beyond that.
				skyLight.range = Mathf.Lerp(0f, 5f, TimerController.timeSinceLevelLoad - lastTimeSkyLightStateChanged);
				if (TimerController.timeSinceLevelLoad - lastTimeSkyLightStateChanged > 1f)
				{
					ChangeSkyLightState(SkylightState.Visible);	
				}
				break;
				
			case SkylightState.Visible:
				// The light crosses to the opposite point in 5 seconds and reaches (0,3,0) at 2.5
				// seconds.
				skyLightTransform.position = Vector3.Lerp(initialPos, targetPos, (TimerController.timeSinceLevelLoad - lastTimeSkyLightStateChanged) / 5f);
				if (TimerController.timeSinceLevelLoad - lastTimeSkyLightStateChanged > 5f)
				{
					ChangeSkyLightState(SkylightState.FadeOut);	
				}
				break;
				
			case SkylightState.FadeOut:
				// Mirrors FadeIn, shrinking the range from 5 back to 0 over 1 second before
				// emission stops.
				skyLight.range = Mathf.Lerp(5f, 0f, TimerController.timeSinceLevelLoad - lastTimeSkyLightStateChanged);
				if (TimerController.timeSinceLevelLoad - lastTimeSkyLightStateChanged > 1f)
				{
					skyLightEmitter.emit = false;
					ChangeSkyLightState(SkylightState.Invisible);	
				}
				break;
		}
	}
	
	IEnumerator HintCoroutine()
	{
		// Needs a renderer on this object; its material is the one that fades in.
		var material = renderer.material;
		
		// Overwrites any inspector value, so every hint brightens to gray.
		hintColor = Color.gray;
		// Animate the ambient light from ambientColor (current) to hintColor.
		var factor = new FactorComponent(2f);
		var color = material.GetColor("_Color");
		for (; factor.DoLoop(Time.deltaTime); )
		{
			RenderSettings.ambientLight = Color.Lerp(ambientColor, hintColor, factor.GetFactorValue());
			
			#region Magic
			{
				// The material's _Color alpha follows the same factor as the ambient light during
				// the 2-second fade-in.
				color.a = factor.GetFactorValue();
				material.SetColor("_Color", color);
			}
			#endregion
			
			yield return 0;
		}
		
		{
			// Sets the end values directly instead of relying on the last loop frame.
			color.a = 1f;
			material.SetColor("_Color", color);
		}
		
		RenderSettings.ambientLight = hintColor;
		yield return new WaitForSeconds(hintDuration);
		
		// Animate ambient light from hintColor (current) back to ambientColor.
		factor.Reset(4f);
		// The fade back takes 4 seconds, twice as long as the fade-in.
		for (; factor.DoLoop(Time.deltaTime); )
		{
			RenderSettings.ambientLight = Color.Lerp(hintColor, ambientColor, factor.GetFactorValue());
			
			#region Magic
			{
				color.a = 1f - factor.GetFactorValue();
				material.SetColor("_Color", color);
			}
			#endregion
			
			yield return 0;
		}
		
		// After the fade, sets _Alpha to 0 and restores the exact ambient color.
		material.SetFloat("_Alpha", 0.0f);
		RenderSettings.ambientLight = ambientColor;
		yield return 0;
	}
}
