using UnityEngine;
using System.Collections;

// A weight of the balance puzzle. It sits in a "Slot N" of a ScaleController; the player drags it
// onto another scale, which takes it into a free slot, and every scale weighs itself again.
// Dropped anywhere else, or on a full scale, it goes back to its slot.
public class WeightController : InputHandler, IDragHandler
{
	private const float draggingLevel = 900f;

	public float weight = 1f;

	void Start()
	{
		transform.localPosition = Vector3.zero;
	}

	public override IDragHandler GetDragHandler()
	{
		return this;
	}

	public Transform GetDraggableTransform()
	{
		return transform;
	}

	public void SetDraggingPosition(Vector3 position)
	{
		position.y = draggingLevel;
		transform.position = position;
	}

	public override void OnStartDragging()
	{
		gameObject.layer = 2;
	}

	public override void OnStopDragging()
	{
		// the ray down misses the weight itself while it is still on the ignore-raycast layer
		ScaleController from = ScaleUnder(transform.parent);
		ScaleController to = null;
		foreach (RaycastHit hit in Physics.RaycastAll(new Ray(transform.position, Vector3.down)))
		{
			to = to ?? ScaleUnder(hit.collider.transform);
		}
		gameObject.layer = 0;

		if (to != null && to != from && to.IsReadyToReceiveWeight())
		{
			from.RemoveWeight(this);
			to.AddWeight(this);
		}
		transform.localPosition = Vector3.zero;

		foreach (ScaleController scale in FindObjectsOfType(typeof(ScaleController)))
		{
			scale.ForceUpdateWeights();
		}
	}

	// The scale that holds a transform, itself or through its parents
	static ScaleController ScaleUnder(Transform t)
	{
		while (t != null && t.GetComponent(typeof(ScaleController)) == null)
		{
			t = t.parent;
		}
		return t != null ? (ScaleController)t.GetComponent(typeof(ScaleController)) : null;
	}

	public void Dematerialize()
	{
		StartCoroutine(DematerializeCoroutine());
	}

	IEnumerator DematerializeCoroutine()
	{
		Material material = GetComponentInChildren(typeof(MeshRenderer)).renderer.material;
		FactorComponent factor = new FactorComponent(1.0f);
		while (factor.DoLoop(Time.deltaTime))
		{
			material.SetFloat("_Alpha", 1.0f - factor.GetFactorValue());
			yield return 0;
		}
		material.SetFloat("_Alpha", 0.0f);
	}
}
