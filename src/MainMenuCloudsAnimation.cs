/*
 * Moves each cloud left at 0.2 units per second. Between x -12 and -13 its _Alpha falls from 1 to
 * 0, and below -13 the cloud jumps back to x 3. As it moves from x 3 to x 2, alpha rises from 0 to
 * 1.
 */
using UnityEngine;

public class MainMenuCloudsAnimation : MonoBehaviour {
	public MeshRenderer[] backgroundClouds;
	
	// Update is called once per frame
	void Update () {
		for (int i=0; i< backgroundClouds.Length; i++){
			Transform cloudT = backgroundClouds[i].transform;
			cloudT.localPosition += Vector3.left * Time.deltaTime * 0.2f;
			if(cloudT.localPosition.x < -12){
				backgroundClouds[i].material.SetFloat("_Alpha", 13 + cloudT.localPosition.x);
				if(cloudT.localPosition.x < -13){
					cloudT.localPosition = new Vector3(3, cloudT.localPosition.y, cloudT.localPosition.z);
				}
			}else{
				if(cloudT.localPosition.x > 2){
					backgroundClouds[i].material.SetFloat("_Alpha", 3 - cloudT.localPosition.x);
				}
			}
		}
	}
}
