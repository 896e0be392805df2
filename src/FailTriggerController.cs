/*
 * Turns a click on this object into a failed attempt. It notifies the level's TimerController,
 * bursts a fail particle effect near the click point, plays the Failed sound and records a fail
 * for the active profile. The timer is looked up on each LevelStarted event, so clicks do nothing
 * until a timer has been found. Both handlers are removed again when the level unloads.
 */
using UnityEngine;

public class FailTriggerController : InputHandler
{
    //----------------------------------------------------
    //  CONTENT:
    //----------------------------------------------------

    //  PRIVATE VARIABLES
    private TimerController timer = null;
    private ParticleEmitter failEmitter = null;

    //----------------------------------------------------
    //  PUBLIC METHODS
    //----------------------------------------------------

    //  CONSTRUCTOR
    // none

    //  PUBLIC METHODS
    public override void OnMouseClick(Vector3 position)
    {
        if (timer != null)
        {
            timer.OnFailed();
            // The burst is placed 900 units above the click position along world up before
            // emitting.
            failEmitter.transform.position = position + Vector3.up * 900.0f;
            failEmitter.Emit();
            LevelTransitionsController.references.commonAudioController.TriggerEvent("Failed");
            ProfilesDatabase.instance.ActiveProfileFail();
        }
    }

    //  PRIVATE METHODS
    private void Start()
    {
        // The first ParticleEmitter on this object or its children is used for every fail burst.
        failEmitter = (ParticleEmitter)GetComponentInChildren(typeof(ParticleEmitter));
        LevelTransitionsController.references.LevelStarted += OnLevelStarted;
        LevelTransitionsController.references.LevelUnloading += OnLevelUnloading;
    }

    private void OnLevelUnloading()
    {
        // Removes both handlers added in Start, so they stay registered on
        // LevelTransitionsController.references only until unload.
        LevelTransitionsController.references.LevelStarted -= OnLevelStarted;
        LevelTransitionsController.references.LevelUnloading -= OnLevelUnloading;
    }

    private void OnLevelStarted(int phaseNumber)
    {
        timer = (TimerController)FindObjectOfType(typeof(TimerController));
        // With no TimerController present, timer stays null and clicks continue to be ignored.
        if (!timer)
        {
            Debug.LogError("There is no object with 'TimerController' component!");
            return;
        }
    }
}
