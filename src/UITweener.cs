/*
 * Slides an object with iTween between two local positions. Each enable snaps it to the out
 * position and tweens it in. TransitionOut, or a broadcast Transition(false), tweens it back using
 * the out time and ease.
 */
using UnityEngine;

public class UITweener : MonoBehaviour {

	public Vector3 tweenInPosition;
	public Vector3 tweenOutPosition;

	public float inTime;
	public float outTime;

	public iTween.EaseType inEaseType;
	public iTween.EaseType outEaseType;

	void OnEnable()
	{
		transform.localPosition = tweenOutPosition;
		Transition(true);
	}

	public void TransitionOut()
	{
		Transition(false);
	}

	void Transition( bool transitionIn )
	{
		Vector3 position = transform.localPosition;

		if( transitionIn )
		{
			position = tweenInPosition;
		}
		else
		{
			position = tweenOutPosition;
		}

		// islocal makes iTween move localPosition, which matches how both target positions are
		// stored.
		iTween.MoveTo( gameObject, iTween.Hash( "position", position, 
		                                       "time", transitionIn ? inTime : outTime, 
		                                       "islocal", true, 
		                                       "easeType", transitionIn ? inEaseType : outEaseType ) );
	}
}
