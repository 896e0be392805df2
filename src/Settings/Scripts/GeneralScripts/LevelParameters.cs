using UnityEngine;

public class LevelParameters : MonoBehaviour {
	[System.Serializable]
	public class FotoTriggerParams
	{
	}
	
	/// <summary>
	/// Not marked Serializable, so Unity neither saves it nor shows it in the inspector.
	/// </summary>
	public class InGameGuiParams {
	}

	public FotoTriggerParams fotoTriggerParameters = new FotoTriggerParams();
	public InGameGuiParams inGameGuiParameters = new InGameGuiParams();

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
