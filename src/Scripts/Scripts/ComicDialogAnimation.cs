using UnityEngine;
using System.Collections;

public class ComicDialogAnimation : MonoBehaviour {

	
	/// <summary>
	/// By default this waits one frame. Subclasses override it to play something after a dialog
	/// entry.
	/// </summary>
	public virtual IEnumerator TriggerAnimation()
	{	
		yield return 0;
	}
}
