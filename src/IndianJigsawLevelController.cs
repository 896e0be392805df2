/*
 * At completion, slides the generated puzzle group toward a fixed point computed once from its
 * pieces' average position, drawing the halves together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IndianJigsawLevelController : LevelController
{
	protected override IEnumerator PlayOutro()
	{
		//Collapse puzzle halves into each other
		GameObject parent = GameObject.Find("Programatically Created PuzzleGroup");
		// Needs the named group to exist with at least one element, because the average divides by
		// the element count.
		Component[] puzzleElements = parent.GetComponentsInChildren(typeof(PuzzleElementController));
		
		Vector3 center = Vector3.zero;
		foreach (Component puzzleElement in puzzleElements)
			center += puzzleElement.transform.position;
		
		center /= puzzleElements.Length;
		
		// Example: parent at (2,0,0) and average (5,1,3) give (3,0,3), so the parent heads to
		// (-3,0,-3) and the pieces' average ends at (0,1,0).
		Vector3 targetPosition = center - parent.transform.position;
		targetPosition.y = 0;
		
		FactorComponent factorComponent = new FactorComponent(2);
		
		while (factorComponent.DoLoop(Time.deltaTime))
		{
			parent.transform.position = Vector3.Lerp(parent.transform.position, -targetPosition, factorComponent.GetFactorValue());
			yield return 0;
		}
		
		yield return 0;
	}
}
