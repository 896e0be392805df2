/*
Comic component that will be triggered by ComicControllerRender's event trigger. Can be overridden to create an inherited instance that can be triggered
by the controller. If you override the instances you should also override the HandlesInput function to return true if the component will handle mouseupdate.
*/

using UnityEngine;
using System.Collections;

public class ComicComponent : MonoBehaviour {
	
	/// <summary>
	/// By default, waits one frame and finishes.
	/// </summary>
	public virtual System.Collections.IEnumerator Trigger(){
		yield return 0;
	}
	
	/// <summary>
	/// Subclasses that process mouse input must return true here.
	/// </summary>
	public virtual bool HandlesInput(){
		return false;
	}
}
