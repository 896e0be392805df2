using UnityEngine;

[RequireComponent (typeof (Camera))]

public class DynamicScaleAndFocusAnimator : MonoBehaviour {

    // target position of animation process
    public Vector3 targetPosition;

    public float targetOrtographicSize;

    // length of animation
    public float duration;

    public bool playOnAwake;

    private Vector3 initialPosition;
    private float initialOrtographicSize;

    private Camera cameraComponent;

    private bool started;
    private float startTime;

    // Use this for initialization
    private void Start () {
        cameraComponent = camera;
        if(!camera)  {
            Debug.LogError("There's no Camera component on " + name);
            return;
        }
        initialOrtographicSize = camera.orthographicSize;
        initialPosition = transform.position;


        if(playOnAwake)
            Play ();
    }
    /// <summary>
    /// The start pose comes from Start or Reset, not from the moment Play is called.
    /// </summary>
    public void Play () {
        started = true;
        startTime = Time.timeSinceLevelLoad;
        
    }

    public void Stop () {
        started = false;
    }
    
    // Update is called once per frame
    private void Update () {
        // if animation is running
        if(started) {
            // calculate progress of animation, progress = (current time - start time)/duration
            float progress = (Time.timeSinceLevelLoad - startTime)/duration;
            // if duration time was long enough
            if (progress > 1) {
                //stop animation at its target
                transform.position = targetPosition;
                cameraComponent.orthographicSize = targetOrtographicSize;
                Stop ();
                return;
            }

            float Scale = 1; 
            // Over the whole animation the sine completes duration/2 periods. For example, a
            // duration of 2 gives one full wobble.
            float scaledTime = progress * 1 * duration * Mathf.PI;
            float sin = Mathf.Sin (scaledTime);
            // cos(sin·π/2) − 1 lies in [-1, 0]. It is 0 when sin is 0 and -1 when sin is ±1, so z
            // dips twice per sine period.
            float harmonicsAmplitude = Mathf.Cos (sin * Mathf.PI *0.5f)-Scale;

            // camera position
            transform.position = Vector3.Lerp(initialPosition, targetPosition, progress);
            // displacement of oscillation
            Vector3 harmonicDisplacement = new Vector3(sin, 0, harmonicsAmplitude)* 0.05f;
            // add displacement of oscillation to movement of camera
            transform.position+=harmonicDisplacement;

            // ortographic size of camera
            cameraComponent.orthographicSize = Mathf.SmoothStep(initialOrtographicSize, targetOrtographicSize, progress);
        }
    }

    /// <summary>
    /// Takes the current camera state as the new start pose and cancels any running animation.
    /// </summary>
    public void Reset () {
        initialOrtographicSize = camera.orthographicSize;
        initialPosition = transform.position;
        started = false;
    }
}
