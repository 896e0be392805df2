/*
 * Animates one difference element's material _Alpha between 0 and 1 and spawns a short-lived
 * particle effect each time it does. Push fades in after the pending delay and plays side-specific
 * click and push sounds only when that delay is zero; Pull fades out. OnDifferenceFound is the
 * guarded entry point and runs Push at most once with the given delay. The templates arrive
 * through SetParticleTemplates from the parent controller's Start.
 */
using UnityEngine;
using System.Collections;

public class DifferenceTriggerRendererHelper : MonoBehaviour
{
    //----------------------------------------------------
    //  CONTENT:
    //----------------------------------------------------

    //----------------------------------------------------
    //  PUBLIC METHODS
    //----------------------------------------------------

    //  CONSTRUCTOR
    // none

    //  PUBLIC METHODS
    public void SetParticleTemplates(GameObject pushTemplate, GameObject pullTemplate)
    {
        onPushEmitter = pushTemplate;
        onPullEmitter = pullTemplate;
    }

    //  PRIVATE METHODS

    private IEnumerator SpawnAnimateAndDestroyParticleCoroutine(GameObject emitter)
    {
        // A null template skips the effect entirely, and the coroutine just ends.
        if (emitter != null)
        {
            GameObject particleEffectObject = (GameObject)Instantiate(emitter, transform.position, transform.rotation);
            // Parenting the effect to this element makes it follow the element.
            particleEffectObject.transform.parent = transform;
            ParticleEmitter particleEmitter = (ParticleEmitter)particleEffectObject.GetComponentInChildren(typeof(ParticleEmitter));
            if (particleEmitter == null) Debug.LogError("Invalid object attached to " + name + "! One of its child must have ParticleEmitter component attached.");
            // Emits for one second, then waits three more so the live particles can finish before
            // the effect object is destroyed.
            particleEmitter.emit = true;
            yield return new WaitForSeconds(1.0f);
            particleEmitter.emit = false;
            yield return new WaitForSeconds(3.0f);
            DestroyObject(particleEffectObject);
        }
        yield return 0;
    }

    private IEnumerator AnimateCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        // targetAlpha, set by Push to 1 or by Pull to 0, picks which template spawns.
        StartCoroutine("SpawnAnimateAndDestroyParticleCoroutine", targetAlpha == 1.0f ? onPushEmitter : onPullEmitter);
        Material material = renderer.material;
        // Frame-time lerp over about one second: with startingAlpha 0 and targetAlpha 1, at
        // progress 0.4 the alpha is 0.4.
        for (float progress = 0.0f; progress < 1.0f; progress += Time.deltaTime)
        {
            material.SetFloat("_Alpha", Mathf.Lerp(startingAlpha, targetAlpha, progress));
            yield return 0;
        }
        // The loop stops just below progress 1, so the exact target is written at the end.
        material.SetFloat("_Alpha", targetAlpha);
        yield return 0;
    }

    public void Pull()
    {
        // Pull uses whatever delay is pending and, unlike Push, leaves it in place.
        startingAlpha = 1.0f;
        targetAlpha = 0.0f;
        StartCoroutine("AnimateCoroutine", delayInSeconds);
    }

    public void Push()
    {
        // Sounds play only for an immediate push, the clicked element; a push delayed by the
        // broadcast's 1 second is silent.
        if (delayInSeconds == 0.0f)
        {
            // leftTrigger is set in Start, and a positive world x counts as left; the chosen
            // side's press plays first and the other side's second.
            if (leftTrigger)
            {
                LevelTransitionsController.references.levelAudioController.TriggerEvent("ClickLeft");
                LevelTransitionsController.references.levelAudioController.TriggerEvent("PushDownLeftFirst");
                LevelTransitionsController.references.levelAudioController.TriggerEvent("PushDownRightSecond");
            }
            else
            {
                LevelTransitionsController.references.levelAudioController.TriggerEvent("ClickRight");
                LevelTransitionsController.references.levelAudioController.TriggerEvent("PushDownRightFirst");
                LevelTransitionsController.references.levelAudioController.TriggerEvent("PushDownLeftSecond");
            }
            LevelTransitionsController.references.levelAudioController.TriggerEvent("GateMechanismWorking");
        }
        startingAlpha = 0.0f;
        targetAlpha = 1.0f;
        StartCoroutine("AnimateCoroutine", delayInSeconds);
        // The coroutine has already received the delay, so clearing it makes any later Push run
        // immediately and play sounds.
        delayInSeconds = 0.0f;
    }

    public void OnDifferenceFound(float delay)
    {
        // triggered is never reset, so the first call wins: a direct click with delay 0 blocks the
        // later broadcast with delay 1.
        if (triggered) return;
        delayInSeconds = delay;
        triggered = true;
        Push();
    }

    //  IMPLEMENT MONOBEHAVIOUR ABSTRACT METHODS
    private void Start()
    {
        leftTrigger = transform.position.x > 0.0f;
    }

    //----------------------------------------------------
    //  PRIVATE VARIABLES
    //----------------------------------------------------
    private bool triggered = false;
    private float startingAlpha = 0.0f;
    private float targetAlpha = 1.0f;
    private GameObject onPushEmitter = null;
    private GameObject onPullEmitter = null;
    private bool leftTrigger = false;
    /// <summary>
    /// Set by OnDifferenceFound and read by Push and Pull; zero means animate at once.
    /// </summary>
    private float delayInSeconds = 0.0f;
}
