/*
 * Every frame, nudges each color channel of each pixel of a private texture copy by a random
 * offset scaled by frame time, so the texture slowly drifts.
 */
using UnityEngine;

public class AlphaRandomizer : MonoBehaviour {
	
	public Texture2D t;
	
	Texture2D instance;
	
	void Start () {
		instance = (Texture2D)Instantiate(renderer.material.mainTexture);
		
	}
	
	void Update () {
		renderer.material.mainTexture = instance;
		
		Color[] colors = instance.GetPixels();
	
		for (int i=0; i < colors.Length; i++)
		{
			// Each offset lies within ±5·deltaTime; at 0.02 s per frame a channel moves by at most
			// 0.1.
			colors[i].r += 10*(Random.value-0.5f)*Time.deltaTime;
			colors[i].g += 10*(Random.value-0.5f)*Time.deltaTime;
			colors[i].b += 10*(Random.value-0.5f)*Time.deltaTime;
			colors[i].a += 10*(Random.value-0.5f)*Time.deltaTime;
		}
		
		instance.SetPixels(colors);
		
		instance.Apply(false);
	}
}
