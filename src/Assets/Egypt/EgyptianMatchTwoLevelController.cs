/*
 * Switch-matching puzzle level that plays a long scripted outro before loading the Anubis level.
 * Start caches the stair objects and subscribes to LevelStarted for a single call, which marks
 * earlier puzzle stages as done at once. PlayOutro runs its steps strictly in order: it darkens
 * the pillar and background, fades the stairs out, slides the scenery away, raises the stairs,
 * opens the door, and then waits for a dialog. Each timed step reuses one FactorComponent,
 * resetting its duration and advancing it by the frame time until DoLoop returns false.
 */
using UnityEngine;
using System.Collections;

public class EgyptianMatchTwoLevelController : LevelController 
{
	public Match2SwitchCollector switchCollector;

	public MeshRenderer pilarRenderer;
	public MeshRenderer backgroundRenderer;
	
	public MeshRenderer[] stairRenderers;
	public GameObject[] pilarElements;
	public GameObject[] backgroundElements;
	
	public GameObject door;
	
	public ParticleEmitter stairDust;
	public ParticleEmitter doorDust;
	public ParticleEmitter groundDust;

	public InGameDialogController mechamismOpenedTheDoorDialog;
	
	/// <summary>
	/// Holds the GameObjects of stairRenderers, index for index, so the outro can move them.
	/// </summary>
	private GameObject[] stairs;
	
	// Use this for initialization
	void Start () 
	{
		levelToLoadOnCompletion = "EgyptianAnubis";
		
		stairs = new GameObject[stairRenderers.Length];
		for (var i = 0; i < stairRenderers.Length; ++i)
		{
			stairs[i] = stairRenderers[i].gameObject;
		}

		// A hackish way to skip the two puzzle pieces should they enter from Anubis level and not from the normal flow.
		LevelTransitionsController.references.LevelStarted += OnLevelStarted;
	}
	
	void OnLevelStarted(int phaseNumber)
	{
		// Unsubscribes on the first call, so only the first LevelStarted event skips stages.
		LevelTransitionsController.references.LevelStarted -= OnLevelStarted;
		// Completes stages 0 to phaseNumber-1; phaseNumber 2 completes stages 0 and 1, and 0
		// completes none.
		for (var i = 0; i < phaseNumber; ++i)
		{
			switchCollector.StageCompletedImmediately(i);
		}
	}
	
	protected override IEnumerator PlayOutro()
	{
		FactorComponent factors = new FactorComponent(3f);
		
		// Darken the background and the pillar.
		{
			var backgroundMaterial = backgroundRenderer.material;
			var pillarMaterial = pilarRenderer.material;
			// The pillar darkens alone over 3 seconds; the background and stair alpha follow in a
			// second 3-second loop.
			for (; factors.DoLoop(Time.deltaTime); )
			{
				pillarMaterial.SetFloat("_Factor", factors.GetFactorValue());

				yield return 0;
			}
			
			factors.Reset(3f);
			for (; factors.DoLoop(Time.deltaTime); )
			{
				backgroundMaterial.SetFloat("_Factor", factors.GetFactorValue());

				// Vanish the steps.			
				foreach (var stairRenderer in stairRenderers)
				{
					stairRenderer.material.SetFloat("_Alpha", factors.GetFactorValue());
				}
				
				yield return 0;
			}
		}
		
		yield return new WaitForSeconds(1f);
		
		// Remove the pillar and the background elements.
		{
			factors.Reset(3f);
			for (; factors.DoLoop(Time.deltaTime); )
			{
				foreach (var pillarElement in pilarElements)
				{
					// Pillar pieces move right at 0.8 units per second and background pieces at
					// 0.4, so the pillar slides twice as fast.
					pillarElement.transform.position += Vector3.right * Time.deltaTime * 0.8f;					
				}
				foreach (var backgroundElement in backgroundElements)
				{
					backgroundElement.transform.position += Vector3.right * Time.deltaTime * 0.4f;
				}
				
				yield return 0;
			}

			// The stairs should produce dust now!
			stairDust.Emit();
		}

		// Move the steps up to the pyramid.
		{
			factors.Reset(3f);
			// The stairs sound starts 1.5 seconds before any stair moves.
			LevelTransitionsController.references.levelAudioController.TriggerEvent("Stairs");
			yield return new WaitForSeconds(1.5f);

			for (; factors.DoLoop(Time.deltaTime); )
			{
				for (var i = 0; i < stairs.Length; ++i)
				{
					// Stair i moves only once the factor reaches i/Length; with 4 stairs the
					// thresholds are 0, 0.25, 0.5 and 0.75, so the stairs start one after another.
					var stepFactor = (float)i / (float)stairs.Length;
					if (stepFactor <= factors.GetFactorValue())
					{
						stairs[i].transform.position -= Vector3.forward * Time.deltaTime * 0.6f;
					}
				}
				
				yield return 0;
			}
			
			yield return new WaitForSeconds(1.5f);
		}
		
		// Open the bloody doors!			
		factors.Reset(6.5f);
		// The doors sound leads the dust and the motion by 3.4 seconds; the door then moves back
		// at 0.2 units per second for 6.5 seconds, about 1.3 units.
		LevelTransitionsController.references.levelAudioController.TriggerEvent("Doors");
		yield return new WaitForSeconds(3.4f);
		doorDust.Emit();
		groundDust.Emit();
		for (; factors.DoLoop(Time.deltaTime); )
		{
			door.transform.position -= Vector3.forward * Time.deltaTime * 0.2f;

			yield return 0;
		}
		
		// The outro finishes only after the dialog coroutine ends.
		yield return StartCoroutine(mechamismOpenedTheDoorDialog.TriggerDialogCoroutine());
	}
	
	public override IEnumerator OnEndPhaseCoroutine(int newPhase)
	{
		// Waits for the stage indicator of newPhase, then one more frame.
		yield return StartCoroutine(switchCollector.ShowStageCompletedIndicatorCoroutine(newPhase));
		yield return 0;
	}
}
