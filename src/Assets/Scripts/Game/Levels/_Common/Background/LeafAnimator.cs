/*
 * Sways leaf transforms about their local Y axis, using the assigned array or, when useChildren is
 * set, every direct child collected in Start.
 */
using UnityEngine;

public class LeafAnimator : MonoBehaviour {

	public Transform[] leafTransforms;

	public bool useChildren = false;

	public float speedMultiplier = 1;
	
	private void Start() {
		if (useChildren) {
			int childCount = transform.GetChildCount();
			leafTransforms = new Transform[childCount];
			for (int i = 0; i < childCount; i++) {
				leafTransforms[i] = transform.GetChild(i);
			}
		}
	}
	
	// Update is called once per frame
	private void Update() {
		float value = Mathf.Sin(Time.timeSinceLevelLoad * speedMultiplier);
		
		for (int i = 0; i < leafTransforms.Length; i++) {
			Vector3 angs = leafTransforms[i].localEulerAngles;
			// Pendulum
			angs.y += Time.deltaTime * 90 * value * Random.value * (((i % 2) != 0) ? -1 : 1);
			leafTransforms[i].localEulerAngles = angs;
		}
		
	}

}
