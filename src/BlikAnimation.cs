/*
 * Scrolls the _SecondTex offset of this renderer's own material to the left every frame, so the
 * second texture sweeps across again and again.
 */
using UnityEngine;


[RequireComponent (typeof (MeshRenderer))]

public class BlikAnimation : MonoBehaviour {

	public float repeatTime = 2.0f;
	public float speedMultiplier = 1.0f;
	
	private Vector2 texPos;
	
	private Material mat;
	
	// Use this for initialization
	void Start () {
		mat = renderer.material;
		texPos = mat.GetTextureOffset (("_SecondTex"));
	}
	
	// Update is called once per frame
	void Update () {
		texPos.x -=Time.deltaTime * speedMultiplier * 0.5f;
		// With speedMultiplier 1 the offset moves 0.5 units per second. With repeatTime 2 it runs
		// from x 1 to x -1 in 4 seconds and then jumps back to 1.
		if (texPos.x < -repeatTime*0.5f) {
			texPos.x = repeatTime*0.5f;
		}
		mat.SetTextureOffset("_SecondTex", texPos);
		

	}
}
