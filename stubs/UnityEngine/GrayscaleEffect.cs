// Stand-in for Unity's standard-assets image effect GrayscaleEffect, as the game modified it:
// a camera effect that blends the picture to grey by `factor` (0 colour, 1 grey). Nothing is rendered.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class GrayscaleEffect : MonoBehaviour
{
	public float factor;
}
