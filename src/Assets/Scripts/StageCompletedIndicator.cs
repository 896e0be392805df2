/*
 * Base for stage-completion visuals: subclasses override the instant Completed and the animated
 * OnCompletedCoroutine, which by default yield once.
 */
using UnityEngine;
using System.Collections;

public class StageCompletedIndicator : MonoBehaviour {
	public virtual IEnumerator OnCompletedCoroutine() {
		yield return 0;
	}

	public virtual void Completed() { }
}
