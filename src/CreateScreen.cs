/*
 * Game screen with save and hint buttons that appear at once by activation, but leave by playing
 * their tween out and deactivating only after its outTime has passed.
 */
using UnityEngine;
using System.Collections;

public class CreateScreen : GameScreen
{
	public UITweener btnSave;
	public UITweener btnHint;

	public void ShowSaveButton ()
	{
		btnSave.gameObject.SetActive (true);
	}

	public void HideSaveButton ()
	{
		StartCoroutine (DoHideButton(btnSave));
	}

	public void ShowHintButton ()
	{
		btnHint.gameObject.SetActive (true);
	}

	public void HideHintButton ()
	{
		StartCoroutine (DoHideButton(btnHint));
	}

	IEnumerator DoHideButton (UITweener btn)
	{
		btn.TransitionOut ();

		yield return new WaitForSeconds(btn.outTime);
		btn.gameObject.SetActive (false);
	}
}
