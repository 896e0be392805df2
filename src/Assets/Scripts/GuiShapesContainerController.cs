using UnityEngine;
using System.Collections;

// The frame around a group of GUI shapes: it glows when one of its shapes is found
public class GuiShapesContainerController : MonoBehaviour
{
	public void TriggerGlow()
	{
		if (renderer != null)
		{
			StopCoroutine("GlowCoroutine");
			StartCoroutine("GlowCoroutine");
		}
	}

	IEnumerator GlowCoroutine()
	{
		Material mat = renderer.material;
		float elapsedTime = 0;
		while (elapsedTime < 1)
		{
			elapsedTime += Time.deltaTime;
			mat.SetFloat("_Alpha", Mathf.PingPong(elapsedTime * 2, 1));
			yield return 0;
		}
		mat.SetFloat("_Alpha", 0);
	}
}
