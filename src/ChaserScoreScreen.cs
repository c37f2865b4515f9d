/*
 * On every enable, shows the chaser stage and level reached from LevelGenerator.
 */
using UnityEngine;

public class ChaserScoreScreen : MonoBehaviour
{
	public tk2dTextMesh text;
	void OnEnable ()
	{
		text.text = string.Format ("you got to stage {0} - level {1}, well done!", LevelGenerator.instance.chaserStageNumber, LevelGenerator.instance.chaserLevel);
		text.Commit ();
	}
}
