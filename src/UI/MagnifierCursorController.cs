/*
 * Moves a spawned magnifier to the mouse's world position, projected through the main camera and
 * pinned at height 3. Each frame, the object named MagnifierCameraObject moves to 1.2 times that
 * position. Start must create and find both objects before Update runs.
 */
using UnityEngine;

public class MagnifierCursorController : MonoBehaviour
{
	public GameObject magnifierPrefab;
	private GameObject magnifierInstance;
	private GameObject magnifierCameraObject;

    // Use this for initialization
    void Start()
	{
		magnifierInstance = (GameObject)Instantiate(magnifierPrefab);
		magnifierCameraObject = GameObject.Find("MagnifierCameraObject");
	}

    // Update is called once per frame
    void Update()
	{
		Camera cam = Camera.main;
		Vector3 worldPos = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
		worldPos.y = 3.0f;
		magnifierInstance.transform.position = worldPos;

		magnifierCameraObject.transform.position = worldPos*1.2f;
    }
}
