/*
 * Makes the Light on this object flicker: once every interval seconds of level time, it sets the
 * light's intensity to a random value between minIntensity and maxIntensity.
 */
using UnityEngine;

public class AnimatedLight : MonoBehaviour
{
    public float minIntensity = 0.0f;
    public float maxIntensity = 1.0f;
    public float interval = 0.2f;
    private Light lightComponent;
    private float changeTime;

    // Use this for initialization
    void Start()
    {
        lightComponent = (Light)GetComponent(typeof(Light));	
    }
    
    // Update is called once per frame
    void Update()
    {
        if(Time.timeSinceLevelLoad - changeTime > interval){
            changeTime = Time.timeSinceLevelLoad;
            lightComponent.intensity = Random.Range(minIntensity, maxIntensity);
        }	
    }
}
