/*
 * Sets the scene that loads after this level. The outro finds the generated puzzle group, averages
 * its pieces' positions, and over two seconds moves the group toward the negated horizontal offset
 * from its pivot to that centre.
 */
using UnityEngine;
using System.Collections;

public class EgyptianJigsawLevelController : LevelController
{
    void Start()
    {
        levelToLoadOnCompletion="EgyptianArt";
    }

    protected override IEnumerator PlayOutro()
    {
        GameObject jigsaw=GameObject.Find("Programatically Created PuzzleGroup");

        Vector3 jigsawCenter=Vector3.zero;
        Component[] elements=jigsaw.GetComponentsInChildren(typeof(PuzzleElementController));
        foreach(Component c in elements)
        {
            jigsawCenter+=c.transform.position;
        }
        // Mean of the pieces' world positions; with no pieces the division is by zero.
        jigsawCenter/=(elements.Length);

        Vector3 offsetDirection=(jigsawCenter-jigsaw.transform.position);
        offsetDirection.y=0;
        var factor=new FactorComponent(2);
        while(factor.DoLoop(Time.deltaTime))
        {
            // Each frame lerps from the current position, not the start, so the motion eases in
            // and reaches the target when the factor is 1.
            jigsaw.transform.position=Vector3.Lerp(jigsaw.transform.position,-offsetDirection,factor.GetFactorValue());
            yield return 0;
        }

        yield return 0;
    }
}
