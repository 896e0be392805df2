/*
 * Plays the mirrors level's outro: after a sound event, every ObjectRotator in the scene spins up
 * for the two seconds a FactorComponent runs, then the listed objects are switched on. A hint
 * coroutine fades this object's material in, holds it, and fades it out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EasterishMirrorsLevelController : LevelController
{
    public InGameDialogController onEndDialog;

    public GameObject[] objectsToEnableOnSuccess;
    
    protected override IEnumerator PlayOutro()
    {
        LevelTransitionsController.references.levelAudioController.TriggerEvent("RayInPlace");
        var factor=new FactorComponent(2);
        // The rotators are looked up once, before the loop, so the same set is sped up on every
        // frame.
        Component[] rotators=(Component[])(Object.FindObjectsOfType(typeof(ObjectRotator)));
        while (factor.DoLoop(Time.deltaTime))
        {
            foreach(ObjectRotator r in rotators)
            {
                // Growth compounds frame by frame: at 60 fps each frame multiplies by about
                // 1.0167, so over 120 frames the spin is about 7.3 times faster.
                r.rotationVelocity.y*=(1+Time.deltaTime);
            }
            yield return 0f;
        }
        
        foreach(GameObject g in objectsToEnableOnSuccess)
        {
            g.SetActiveRecursively(true);
        }
        yield return 0;
    }
    IEnumerator HintCoroutine()
    {
        // renderer.material gives this renderer its own material, so the alpha changes affect only
        // this object.
        Material hintMaterial=renderer.material;
        
        var hintAppearance=new FactorComponent(2);
        while(hintAppearance.DoLoop(Time.deltaTime))
        {
            hintMaterial.SetFloat("_Alpha",hintAppearance.GetFactorValue());
            yield return 0;
        }
        // Sets the exact end value, whatever alpha the loop's last frame wrote.
        hintMaterial.SetFloat("_Alpha",1);
        yield return new WaitForSeconds(5);
        // The same timer is reused for the fade-out, running for four seconds instead of two.
        hintAppearance.Reset(4);
        while(hintAppearance.DoLoop(Time.deltaTime))
        {
            hintMaterial.SetFloat("_Alpha",1-hintAppearance.GetFactorValue());
            yield return 0;
        }
        hintMaterial.SetFloat("_Alpha",0);
        yield return 0;
    }
}
