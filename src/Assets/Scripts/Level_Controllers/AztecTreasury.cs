/*
 * Drives the treasury collapse cutscene and names AztecGates as the next scene. Start caches the
 * rocks, background, background mover, particle cutscene and butterflies. It also disables the
 * mover and particles and makes the rocks fully opaque. It starts the outro at once when
 * playOutroOnStart is set. PlayOutro runs a timed chain: earthquake sound, a dialog,
 * falling-ceiling particles, a background shake window, fleeing butterflies, the rock fade and a
 * closing dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AztecTreasury : LevelController {
	public Transform targetZoomPosition;
	/// <summary>
	/// Must be above zero, since FadeOutRocks divides elapsed time by it.
	/// </summary>
	public float rockFadeOutTime = 2.0f;
	private GameObject backGround;
	private GameObject rocksDestroyer;
	private SpriteTrigonometryMover backgroundTrigonometryMover;
	private ParticleCutscene particleCutscene;
	private ButterflyController[] butterflies;
	public InGameDialogController whatsHappeningDialog;
	public InGameDialogController theresThePassage;
	public bool playOutroOnStart;
	
	void Start () {
		levelToLoadOnCompletion = "AztecGates";
		rocksDestroyer = GameObject.Find("RocksBlockingGates");
		// The background is found by tag here but by name for the mover, so these lookups can
		// return different objects.
		backGround = GameObject.FindWithTag("Background");
		GameObject theBackgroundObject = GameObject.Find("Background");
		backgroundTrigonometryMover = (SpriteTrigonometryMover)theBackgroundObject.GetComponent(typeof(SpriteTrigonometryMover));
		// Kept off so the background stays still until the outro enables it.
		backgroundTrigonometryMover.enabled = false;
		particleCutscene = (ParticleCutscene)FindObjectOfType(typeof(ParticleCutscene));
		particleCutscene.enabled = false;
		backGround.renderer.material.SetFloat("_Factor", 0);
		rocksDestroyer.renderer.enabled = true;
		rocksDestroyer.renderer.material.SetFloat("_Alpha", 1);
		butterflies = (ButterflyController[])FindObjectsOfType(typeof(ButterflyController));
		
		if(playOutroOnStart)
		{
			base.StartCoroutine("PlayOutro");
		}
		
	}
	
	protected override IEnumerator PlayOutro() {
		
		LevelAudioController levelAudioController;
		
		levelAudioController = LevelTransitionsController.references.levelAudioController;
		
		levelAudioController.TriggerEvent("Earthquake");
		
		yield return new WaitForSeconds(3);
		
		// Waits for the dialog to finish before the ceiling starts collapsing.
		yield return StartCoroutine(whatsHappeningDialog.TriggerDialogCoroutine());
		
		particleCutscene.enabled = true;
		particleCutscene.StartCutscene();
		levelAudioController.TriggerEvent("CeilingCollapse");
		
		yield return new WaitForSeconds(1);
		
		// The background moves for six seconds, the two and four second waits, before it is
		// disabled again.
		backgroundTrigonometryMover.enabled = true;
		
		yield return new WaitForSeconds(2);
		
		
		foreach (ButterflyController butterfly in butterflies) {
			butterfly.SendMessage("RunAway");
		}
		
		yield return new WaitForSeconds(4);
		
		backgroundTrigonometryMover.enabled = false;
		
		yield return StartCoroutine("FadeOutRocks");
				
		yield return new WaitForSeconds(4);
		
		yield return StartCoroutine(theresThePassage.TriggerDialogCoroutine());
		
	}
	
	IEnumerator FadeOutRocks() {
		float elapsed;
		Material material;

		elapsed = 0;
		
		yield return new WaitForSeconds(1);
		
		material = rocksDestroyer.renderer.material;
		
		// With rockFadeOutTime 2 and half-second frames, alpha goes 0.75, 0.5, 0.25, 0, then -0.25
		// before the loop exits, hence the reset to 0 after it.
		while(elapsed <= rockFadeOutTime) {
			elapsed += Time.deltaTime;
			material.SetFloat("_Alpha", 1 - (elapsed / rockFadeOutTime));
			yield return 0;	
		}
		
		material.SetFloat("_Alpha", 0);
		
		yield return new WaitForSeconds(1);
		yield return 0;

	}
	
	private void DestroyRocks() {
		StartCoroutine("FadeOutRocks");
	}
}
