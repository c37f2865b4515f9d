/*
 * Holds the tutorial objects by index and activates the one that matches a level and stage: levels
 * 1 and 2 of stage 1 map to entries 0 and 1. Indexes past the end of the array are ignored.
 */
using UnityEngine;

public class TutorialManager : MonoSingleton<TutorialManager> {

	public GameObject[] Tutorials;

	public void ShowTutorialForLevelAndStage(int level, int stage)
	{
		if( level == 1 && stage == 1 )
		{
			ShowTutorial( 0 );
		}
		
		if( level == 2 && stage == 1 )
		{
			ShowTutorial( 1 );
		}
	}

	public void ShowTutorial(int number)
	{
		if (Tutorials.Length > number) {
						Tutorials [number].SetActive (true);
				}
	}

	public void HideTutorials()
	{
		foreach (GameObject tutorial in Tutorials) {
						tutorial.SetActive (false);
				}
	}
}
