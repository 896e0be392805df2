/*
 * Runs an ending sequence. The material's _Alpha is driven up by a FactorComponent loop while
 * particles and a sound start. Further bursts follow at 2.5 s intervals. The sequence then waits
 * for the congratulations box to close and drives _Alpha back down.
 */
using System.Collections;
using UnityEngine;

public class TheEndAnimation : ComicDialogAnimation
{
	#region Variables

	public ParticleEmitter myEmitter;
	public ParticleEmitter fireWorks1;
	public ParticleEmitter fireWorks2;
	public ParticleEmitter fireWorks3;
	public ParticleEmitter fireWorks4;
	private bool congratulationsOpen;

	#endregion

	// Public

	public override IEnumerator TriggerAnimation()
	{
		Material material = base.renderer.material;
		myEmitter.emit = true;
		fireWorks1.Emit();
		LevelTransitionsController.references.levelAudioController.TriggerEvent("FireWorks");
		FactorComponent factor = new FactorComponent(2.5f);
		while (factor.DoLoop(Time.deltaTime))
		{
			material.SetFloat("_Alpha", factor.GetFactorValue());
			yield return 0f;
		}
		myEmitter.emit = false;
		fireWorks2.Emit();
		yield return new WaitForSeconds(2.5f);
		fireWorks3.Emit();
		yield return new WaitForSeconds(2.5f);
		fireWorks4.Emit();
		// The handler clears congratulationsOpen, which ends the wait loop below.
		CongratulationsBox.instance.ClosedEvent += OnCongratulationsClosed;
		CongratulationsBox.instance.Ask(false);
		congratulationsOpen = true;
		while (congratulationsOpen)
		{
			yield return 0;
		}
		factor.Reset(1.5f);
		while (factor.DoLoop(Time.deltaTime))
		{
			material.SetFloat("_Alpha", 1f - factor.GetFactorValue());
			yield return 0f;
		}
		// Pins _Alpha to zero so the end state does not depend on the loop's last factor value.
		material.SetFloat("_Alpha", 0f);
	}

	private void OnCongratulationsClosed()
	{
		congratulationsOpen = false;
	}
}
