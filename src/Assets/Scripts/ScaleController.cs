using UnityEngine;

/// <summary>
/// One pan of a balance. Weights sit in children named "Slot 1" to "Slot n", and the pan lowers as
/// its weight rises.
/// </summary>
public class ScaleController : MonoBehaviour
{
	// properties
	public float scalesTopZPosition;
	public float scalesBottomZPosition;
	public float maxWeight;
	public float minWeight;
	public ScaleController[] otherScale; 
	
	// private members
	private float totalWeight;
	private int slotsCount; // weight slots this scale has -- to be counted at start
	private int slotsAvailable; // available slots
	private int numScales;

	// public variable to store all the weights
    public WeightController[] startingWeights;
    public WeightController[] solutionWeights;
    // variable that determines if the scale is solved or not
    private bool solved = false;

	public float thisWeight;
	private float targetZ;
   

    private static bool debugCheat = false;
	// Use this once for initialization
	void Awake ()
	{
		// computing total slots available
		slotsCount = transform.GetChildCount();
		slotsAvailable = slotsCount;
		// placing the starting weights in the slots of this scale
		for(int i=0; i<startingWeights.Length; i++){
			WeightController weight =  (WeightController)Instantiate(startingWeights[i]);
			AddWeight(weight);
		}
		// finding other scales
		ScaleController[] scales = (ScaleController[])FindObjectsOfType(typeof(ScaleController));
		numScales = scales.Length;
		
		// With a single scale this array is empty.
		otherScale = new ScaleController[numScales - 1];
		
		int j = 0;
		foreach(ScaleController scale in scales)
		{
			if (scale == this) continue;
			
			otherScale[j++] = scale;
		}

        debugCheat = false;

	}
	
	public bool IsReadyToReceiveWeight()
	{
       
        return ( slotsAvailable > 0);
	}
	
	// Use this for initialization
	void Start()
	{
		// calculated total weight once
		// (being nice to the scene and not assessing that value all the time)
		foreach(WeightController weight in FindObjectsOfType(typeof(WeightController)))
		{
			totalWeight += weight.weight;
		}
			
		if (totalWeight == 0f)
			Debug.LogError("There are no weights in the scene!");

		ForceUpdateWeights();
	}
	
	public void ForceUpdateWeights()
	{
        if (solved )
        {
            targetZ = scalesBottomZPosition;
            return;
        }
        // not solved, so we're doing the regular weight resolution
        
        thisWeight = GetMyWeight();
		
		// updating target position
		targetZ = Mathf.Lerp(scalesTopZPosition, scalesBottomZPosition, (thisWeight - minWeight)/(maxWeight - minWeight));

		// counting the number scales that have the same weight
		int scalesWithSameWeight = 0;
		bool scaleAtBottom = false;
		for(int i = 0; i < otherScale.Length; i++)
		{
			float otherWeight = otherScale[i].GetMyWeight();

			// Exact float equality is used, so balanced scales must reach identical sums.
			if (thisWeight == otherWeight)
			{
				scalesWithSameWeight++;
                if (!scaleAtBottom) // this bool is only used to show Solved state when at least one scale is at the bottom (and they all have the same weight)
                {
                    scaleAtBottom = true;
                }
			}
		}

		if (scaleAtBottom && !solved)
		{
            // Only a full match wins. Every scale is then marked solved and sent to the bottom,
            // and this scale completes the phase.
            if (scalesWithSameWeight == otherScale.Length)
			{
				// win!
				for(int i = 0; i < otherScale.Length; i++)
				{
					otherScale[i].SetSolved();
				}
                SetSolved();
                LevelTransitionsController.references.levelAudioController.TriggerEvent("BalanceCompleted");
                LevelTransitionsController.references.calculator.CompletePhase();
            }
            return;
		}
	}
	
	public void SetSolved()
    {
        solved = true;
        GoToBottom();
    }

    /// <summary>
    /// Only the free-slot count changes. The weight's parent is left as it is.
    /// </summary>
    public void RemoveWeight(WeightController weight)
	{
		slotsAvailable++;
	}
	
	/// <summary>
	/// Puts the weight in the first slot without one. When all slots are full, nothing changes.
	/// </summary>
	public void AddWeight(WeightController weight)
	{
		for (int i=1; i <= slotsCount; i++)
		{
			Transform slot = transform.FindChild(("Slot " + i));
			WeightController weightInSlot = (WeightController)slot.GetComponentInChildren(typeof(WeightController));
			
			if (weightInSlot == null)
			{
				weight.transform.parent = slot;
				slotsAvailable--;
				break;
			}
		}
	}
	
	/// <summary>
	/// Also stores the sum in thisWeight as a side effect.
	/// </summary>
	public float GetMyWeight()
	{
		Component[] weights = transform.GetComponentsInChildren(typeof(WeightController));
		thisWeight = 0f;
		
		foreach(Component component in weights)
		{
			WeightController weight = (WeightController)component;
			thisWeight += weight.weight;
		}
		
		return thisWeight;
	}
	
	public void GoToBottom()
	{
		targetZ = scalesBottomZPosition;
	}
	

	
	// Update is called once per frame
	void Update ()
	{
        Vector3 position = transform.position;
        // Lerping by deltaTime covers a fraction of the remaining distance each frame, so the pan
        // eases in rather than moving at a fixed speed.
        float newPositionZ = Mathf.Lerp(position.z, targetZ, Time.deltaTime);
        position.z = newPositionZ;
        transform.position = position;
 
        // debugCheat is static, so one key press solves all scales once. Awake resets it on each
        // load.
        if (Input.GetKeyDown(KeyCode.Space) && !debugCheat && LevelTransitionsController.cheatsEnabled)
		{
			LevelTransitionsController.references.calculator.CompletePhase();
			for (int i = 0; i < otherScale.Length; i++)
			{
				otherScale[i].SetSolved();
			}

			SetSolved();
             debugCheat = true;
		}
	}
}
