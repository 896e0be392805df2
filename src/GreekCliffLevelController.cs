/*
 * Sets GreekTemple as the next scene and uses the scene's pillar animation as the outro, which
 * finishes when that animation does.
 */
using UnityEngine;
using System.Collections;

public class GreekCliffLevelController : LevelController
{
	void Start()
	{
		levelToLoadOnCompletion = "GreekTemple";
	}
	
	protected override IEnumerator PlayOutro()
	{
		var greekPilarAnimation = (GreekPilarAnimation)FindObjectOfType(typeof(GreekPilarAnimation));
		
		yield return StartCoroutine(greekPilarAnimation.Animate());
	}
}
