/*
 * Level-select variant of OuyaButton that drives the LevelSelector's own up, down, hover and
 * locked objects instead of the tk2d button states.
 */
using UnityEngine;

public class OuyaButtonLevelSelect : OuyaButton 
{
	public LevelSelector selector;

	public override void Awake ()
	{
		selector = GetComponent<LevelSelector>();
		base.Awake ();
	}

	public override void OnUnSelected ()
	{
		if (selector == null)
			selector = GetComponent<LevelSelector>();

		// Unlock state is re-read from PlayerPrefs, so a locked level shows its lock object when
		// deselected.
		selector.CheckUnlocked ();
		if (!selector.isUnlocked)
		{
			selector.hoverGameObject.SetActive (false);
			selector.upGameObject.SetActive (false);
			selector.downGameObject.SetActive (false);
			selector.lockedGameObject.SetActive (true);
		} 
		else 
		{
			selector.hoverGameObject.SetActive (false);
			selector.upGameObject.SetActive (true);
			selector.downGameObject.SetActive (false);
			selector.lockedGameObject.SetActive (false);
		}
	}
	
	public override void OnSelected ()
	{
		if (selector == null)
			selector = GetComponent<LevelSelector>();

			// Hover shows even on a locked level, hiding the lock object while selected.
			selector.hoverGameObject.SetActive (true);
			selector.upGameObject.SetActive (false);
			selector.downGameObject.SetActive (false);
			selector.lockedGameObject.SetActive (false);
	}
	
	public override void OnPress ()
	{
		// Locked levels ignore presses, and no return to hover is scheduled after the click.
		if (selector.isUnlocked)
		{
			selector.hoverGameObject.SetActive (false);
			selector.upGameObject.SetActive (false);
			selector.downGameObject.SetActive (true);
			selector.lockedGameObject.SetActive (false);
			btn.uiItem.SimulateClick ();
		}
	}
}
