using UnityEngine;

public class IntroOUYAScreen : UIScreen
{
	bool hasPressed;

	void Update ()
	{
		if (hasPressed) return;

		// Each "O" press while this screen is active goes to the main menu.
		if (Input.GetButtonDown("O"))
		{
			UIManager.instance.ShowMainMenu ();
		}
	}
}
