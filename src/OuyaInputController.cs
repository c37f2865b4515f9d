/*
 * Handles menu navigation from the controller. SetCurrentScreen makes that screen's start button
 * the focus. Each frame, a press of O activates the focused button, and a full axis deflection
 * moves focus through the button's own Move methods. After any move, input is ignored for 0.1
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class OuyaInputController : MonoSingleton<OuyaInputController>
{
	public GameObject currentScreen;
	public OuyaButton currentButton;
	private bool canMove = true;
	
	public void SetCurrentScreen( GameObject screen )
	{
		currentScreen = screen;
		OuyaButton[] buttons = screen.GetComponentsInChildren<OuyaButton>( true );
		// Buttons on inactive children are included and every one is reset; if several are marked
		// as start buttons, the last one found becomes current.
		for( int i = 0; i < buttons.Length; i++ )
		{
			if( buttons[i].isStartButton == true )
			{
				buttons[i].ResetButtons();
				currentButton = buttons[i];
			}
			else
			{
				buttons[i].ResetButtons();
			}
		}
	}

	public void SetCurrentButton( OuyaButton btn )
	{
		currentButton = btn;
	}

	void Update()
	{
		if( currentScreen == null || currentButton == null ) return;
		if( canMove == false ) return;

		float x = Input.GetAxis("Horizontal");
		float y = Input.GetAxis("Vertical");

		bool isPressed = Input.GetButtonDown( "O" );

		if( isPressed )
		{
			currentButton.OnPress();
			return;
		}


		// Only exact values of 1 or -1 count, so a partial tilt does nothing, while a diagonal can
		// move once on each axis in the same frame.
		if (x == -1)
		{
			Move(Direction.Left);
		}
		else if (x == 1)
		{
			Move(Direction.Right);
		}

		if( y == 1 )
		{
			Move( Direction.Up );
		}
		else if( y == -1 )
		{
			Move( Direction.Down );
		}
	}

	IEnumerator Timeout()
	{
		canMove = false;
		yield return new WaitForSeconds(0.1f);
		canMove = true;
	}

	public enum Direction
	{
		Left,
		Right,
		Up,
		Down
	}

	public void Move(Direction dir)
	{
		switch( dir )
		{
		case Direction.Left:
			currentButton.MoveLeft();
			break;
		case Direction.Right:
			currentButton.MoveRight();
			break;
		case Direction.Up:
			currentButton.MoveUp();
			break;
		case Direction.Down:
			currentButton.MoveDown();
			break;
		}

		StartCoroutine(Timeout());

	}
}
