using UnityEngine;

public class IntroOUYAScreen : UIScreen
{
	bool hasPressed;

	void Update ()
	{
		if (hasPressed) return;

		// The first "O" press while this screen is active goes to the main menu.
		if (Input.GetButtonDown("O"))
		{
			hasPressed = true;
			UIManager.instance.ShowMainMenu ();
		}
	}
}
