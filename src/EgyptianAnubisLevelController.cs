/*
 * Sets the scene that loads after this level. The outro plays the rope sound, shows the combined
 * rope with a particle burst and a three-second alpha fade-in, then waits for the climb dialog to
 * finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EgyptianAnubisLevelController : LevelController
{
    void Start()
    {
        levelToLoadOnCompletion="EgyptianLabirynth2";
    }

    public MeshRenderer ropeCombinedRenderer;
    public InGameDialogController letsClimbDialog;
    public ParticleEmitter ropeCombinedEmitter;
    
    
    protected override IEnumerator PlayOutro()
    {
        yield return new WaitForSeconds(2);
        LevelTransitionsController.references.levelAudioController.TriggerEvent("Rope");
        yield return new WaitForSeconds(2);
        var rope=new FactorComponent(3);
        Material ropeMaterial=ropeCombinedRenderer.material;
        ropeCombinedEmitter.Emit();
        while(rope.DoLoop(Time.deltaTime))
        {
            ropeMaterial.SetFloat("_Alpha",rope.GetFactorValue());
            yield return 0;
        }
        yield return new WaitForSeconds(2);
        // Yielding on StartCoroutine holds the outro open until the dialog coroutine ends.
        yield return StartCoroutine(letsClimbDialog.TriggerDialogCoroutine());
    }
}
