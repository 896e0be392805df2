/*
 * Fades the "_Alpha" of this object's material in once per enabling. OnEnable puts it in Waiting,
 * Update moves to Fading after delay seconds, then raises alpha linearly until it passes 1 and the
 * state becomes Done.
 */
using UnityEngine;

public class FadeToWhiteController : MonoBehaviour {
    public enum ControlState {
        Inactive,
        Waiting,
        Fading,
        Done
    };
	
	public float speed = 1.0f;
	public float delay = 3.0f;
	
	Material myMaterial;
    ControlState myState;
    float stateChangeTime;
	
	// Use this for initialization
	void Start () {
		myMaterial = renderer.material;
	}
	
    void OnEnable() {
        ChangeState(ControlState.Waiting);
    }



    /// <summary>
    /// Stores the level-relative time of each switch, so Update can measure the time spent in the
    /// current state.
    /// </summary>
    void ChangeState(ControlState newState) {
        stateChangeTime = Time.timeSinceLevelLoad;
        myState = newState;
    }
	
	// Update is called once per frame
	void Update () {
        switch (myState) {
            case ControlState.Waiting: {
                if (Time.timeSinceLevelLoad - stateChangeTime > delay) ChangeState(ControlState.Fading);
                break;
            }
            case ControlState.Fading: {
                // speed is the fade length in seconds: with speed 2, alpha reaches 0.5 one second
                // into Fading.
                float alpha = (Time.timeSinceLevelLoad - stateChangeTime) / speed;
                myMaterial.SetFloat("_Alpha", alpha);
                // The check comes after SetFloat, so the last value written is slightly above 1.
                if (alpha > 1.0f) ChangeState(ControlState.Done);
                break;
            }
        }
	}
}
