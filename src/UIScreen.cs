/*
 * Shows a screen by activating its object. Hiding broadcasts Transition(false) to the screen and
 * its children, then deactivates it after TransitionTime seconds so their outro tweens can play.
 */
using UnityEngine;
using System.Collections;

public class UIScreen : MonoBehaviour {
	
	public UIManager.ScreenType screenType;
	
	public float TransitionTime = 0.5f;
	
	public void TransitionOut()
	{
		StartCoroutine( doTransitionOut () );
	}
	
	IEnumerator doTransitionOut()
	{
		BroadcastMessage("Transition", false, SendMessageOptions.DontRequireReceiver );
		yield return new WaitForSeconds( TransitionTime );
		this.gameObject.SetActive(false);
	}
	
	public void TransitionIn()
	{
		this.gameObject.SetActive(true);
	}
}
