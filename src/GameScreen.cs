/*
 * Base for in-game screens: it retargets the back button's click message and updates the tap and
 * goal text meshes, committing each change.
 */
using UnityEngine;

public class GameScreen : UIScreen
{
	public tk2dUIItem backButton;
	public tk2dTextMesh taps;
	public tk2dTextMesh goal;

	public void SetBackButton (string message)
	{
		backButton.SendMessageOnClickMethodName = message;
	}
	
	public void SetTapText (string text)
	{
		taps.text = text;
		taps.Commit ();
	}

	public void SetGoalText (string text)
	{
		goal.text = text;
		goal.Commit ();
	}
}
