/*
 * Fades the screen to or from black by animating the _Alpha float of the material on the scene
 * object named FadeLayer. Start looks up that material and caches it. The public fade methods
 * start coroutines that change alpha each frame by deltaTime divided by the configured duration,
 * then set it to the exact end value. While a coroutine runs, the fading flag is true, and
 * IsFading reports it.
 */
using UnityEngine;
using System.Collections;
using System;

public class CameraFadeEffects : MonoBehaviour {
    [Serializable]
    public class FadeParams {
        public float fadeToBlackDuration = 1f;
        public float fadeFromBlackDuration = 1f;
    }

    public FadeParams fadeParams = new FadeParams();

    private Material fadeMaterial;

    // isFading is still a part of the interface with public method IsFading
    private bool fading=false;

    void Start() {
        GameObject fadeLayer = GameObject.Find("FadeLayer");
        if(fadeLayer==null) {
            Debug.LogError("No object named 'FadeLayer'!");
            return;
        } else {
            fadeMaterial = fadeLayer.renderer.material;
            // The cached material is marked with DontDestroyOnLoad so it survives scene loads.
            DontDestroyOnLoad(fadeMaterial);
        }
	}

    public void FadeToBlack() {
        StartCoroutine("FadeToBlackCoroutine");
    }    
    public void FadeFromBlack() {
        StartCoroutine("FadeFromBlackCoroutine");
    }

    /// <summary>
    /// The splash texture goes into the fade material's _MainTex before the fade starts, so the
    /// layer shows that image as alpha rises.
    /// </summary>
    public void FadeToSplashScreen( Texture2D splash ) {
        fadeMaterial.SetTexture("_MainTex", splash);
        StartCoroutine("FadeToBlackCoroutine");
    }

    IEnumerator FadeToBlackCoroutine() {
        fading = true;
        float alphaTransition = 0;
        // If the material has not been cached yet, Start runs here first, so a fade requested
        // earlier still finds FadeLayer.
        if(fadeMaterial == null) {
            Start();
        }
        fadeMaterial.SetFloat("_Alpha", alphaTransition);
        while(alphaTransition < 1) {
            // With a 1 second duration at 60 fps, alpha rises by about 0.0167 per frame and
            // reaches 1 after about 60 frames. A zero duration makes the step infinite, so the
            // loop ends after one frame.
            alphaTransition += Time.deltaTime/fadeParams.fadeToBlackDuration;
            fadeMaterial.SetFloat("_Alpha", alphaTransition);
            yield return 0;
        }
        // The last step usually overshoots 1, so the exact end value is written here.
        fadeMaterial.SetFloat("_Alpha", 1);
        fading = false;
        yield return 0;
        
    }
    IEnumerator FadeFromBlackCoroutine() {
        fading = true;
        float alphaTransition = 1;
        if(fadeMaterial == null) {
            Start();
        }
        fadeMaterial.SetFloat("_Alpha", alphaTransition);
        while(alphaTransition > 0) {
            alphaTransition -= Time.deltaTime/fadeParams.fadeFromBlackDuration;
            fadeMaterial.SetFloat("_Alpha", alphaTransition);
            yield return 0;
        }
        // Likewise, the fade from black ends at exactly 0 even if the last step went below it.
        fadeMaterial.SetFloat("_Alpha", 0);
        fading = false;
        yield return 0;
    }
    
    public bool IsFading() {
        return fading;
    }
}
