using UnityEngine;
using System.Collections;

// The pillar cut-scene of a level's outro: the pillar's own animation plays to its end
public class GreekPilarAnimation : MonoBehaviour
{
	public IEnumerator Animate()
	{
		animation.Play();
		yield return new WaitForSeconds(animation.clip.length);
	}
}
