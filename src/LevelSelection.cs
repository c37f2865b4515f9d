/*
 * Level selection screen; its static field holds the stage that LevelSelector buttons read.
 */
using UnityEngine;

public class LevelSelection : UIScreen 
{
	public static int CurrentlySelectionStage;
}
