/*
 * Pulses the material float "_Alpha" forever. After delayAtStart it fades from minAlpha to
 * maxAlpha over turnOnTime, holds for turnedOnDuration, fades back over turnOffTime, holds for
 * turnedOffDuration, then repeats.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MeshRenderer))]
public class RandomAlphaAnimator : MonoBehaviour
{
    public float turnOnTime = 1f;
    public float turnedOnDuration = 1f;
    public float turnOffTime = 1f;
    public float turnedOffDuration = 1f;
    public float maxAlpha = 1f;
    public float minAlpha = 0.0f;
    public float delayAtStart;

    float alpha;
    bool turningOn;	

    public virtual void Start()
    {
        alpha = minAlpha;

        // Sets the start value at once, so minAlpha shows during the initial delay.
        this.renderer.material.SetFloat("_Alpha", alpha);

        turningOn = true;
        // Started by name, so it can be stopped with StopCoroutine("Animate").
        StartCoroutine("Animate");
    }

    IEnumerator Animate()
    {
        yield return new WaitForSeconds(delayAtStart);

        while (true)
        {
            float t = 0;
            float transitionDuration = turningOn ? turnOnTime : turnOffTime;

            // On the last frame t can pass the duration; Lerp clamps, so alpha lands exactly on
            // its end value. A zero duration skips the fade entirely.
            while (t < transitionDuration)
            {
                t += Time.deltaTime;

                alpha =
                    (turningOn) ?
                        Mathf.Lerp(minAlpha, maxAlpha, t / transitionDuration) :
                        Mathf.Lerp(maxAlpha, minAlpha, t / transitionDuration);

                renderer.material.SetFloat("_Alpha", alpha);

                yield return 0;
            }

            // The hold matches the direction just finished, before the direction flips.
            yield return new WaitForSeconds((turningOn) ? turnedOnDuration : turnedOffDuration);

            turningOn = !turningOn;
        }
    }
}
