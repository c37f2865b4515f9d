/*
 * A controller-navigable button linked to neighbours in four directions. Moving hands
 * OuyaInputController the neighbour, then shows it as hovered and this one as up. Pressing shows
 * the down state, simulates a tk2d click, and returns to hover 0.1 s later only if this button is
 * still the controller's current one. Visual states are driven by toggling the hover, up and down
 * objects of the tk2dUIUpDownHoverButton on the same object.
 */
using UnityEngine;
using System.Collections;

public class OuyaButton : MonoBehaviour 
{
	public OuyaButton Above;
	public OuyaButton Below;
	public OuyaButton Left;
	public OuyaButton Right;

	public bool isStartButton;

	public tk2dUIUpDownHoverButton btn;

	public virtual void Awake ()
	{
		btn = GetComponent<tk2dUIUpDownHoverButton>();
	}

	public virtual void OnUnSelected ()
	{
		// Looks the button up again when called before Awake has run.
		if (btn == null)
			btn = GetComponent<tk2dUIUpDownHoverButton>();

		btn.hoverOverStateGO.SetActive (false);
		btn.upStateGO.SetActive (true);
		btn.downStateGO.SetActive (false);
	}

	public virtual void OnSelected ()
	{
		if (btn == null)
			btn = GetComponent<tk2dUIUpDownHoverButton>();

		btn.hoverOverStateGO.SetActive (true);
		btn.upStateGO.SetActive (false);
		btn.downStateGO.SetActive (false);
	}

	/// <summary>
	/// Shows the pressed state, fires the tk2d click, then goes back to hover after 0.1 s if the
	/// selection has not moved on meanwhile.
	/// </summary>
	public virtual void OnPress ()
	{
		btn.hoverOverStateGO.SetActive (false);
		btn.upStateGO.SetActive (false);
		btn.downStateGO.SetActive (true);

		// OnPress has no lazy lookup, so btn must already be set by Awake.
		btn.uiItem.SimulateClick ();

		StartCoroutine (SwitchToSelected ());
	}

	IEnumerator SwitchToSelected ()
	{
		yield return new WaitForSeconds(0.1f);
		if (OuyaInputController.instance.currentButton == this)
			OnSelected ();
	}

	public virtual void MoveLeft ()
	{
		// A missing or inactive neighbour leaves the selection where it is.
		if (Left == null) return;

		if (Left.gameObject.activeSelf)
		{
			OuyaInputController.instance.SetCurrentButton (Left);
			Left.OnSelected ();
			OnUnSelected ();
		}
	}

	public virtual void MoveRight ()
	{
		if (Right == null) return;

		if (Right.gameObject.activeSelf)
		{
			OuyaInputController.instance.SetCurrentButton (Right);
			Right.OnSelected ();
			OnUnSelected ();
		}
	}

	public virtual void MoveUp ()
	{
		if (Above == null) return;

		if (Above.gameObject.activeSelf)
		{
			OuyaInputController.instance.SetCurrentButton (Above);
			
			Above.OnSelected ();
			OnUnSelected ();
		}
	}

	public virtual void MoveDown ()
	{
		if (Below == null) return;

		if (Below.gameObject.activeSelf)
		{
			OuyaInputController.instance.SetCurrentButton (Below);
			Below.OnSelected ();
			OnUnSelected ();
		}
	}

	public void ResetButtons ()
	{
			OnUnSelected ();
	}
}
