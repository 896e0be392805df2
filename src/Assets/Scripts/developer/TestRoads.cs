using UnityEngine;

public class TestRoads : MonoBehaviour {
	
	float blockDestroyOffset;
	float blockEnableOffset;

	public Transform levelStub;
	
	GameObject[] blocks;
	
	// Update is called once per frame
	void Update () {
		// Slides the stub toward -z at one unit per second.
		levelStub.position -= Vector3.forward*Time.deltaTime;
	}
}
