/*
 * Covers create mode. A tap paints the design, and save asks for a confirming tap. That tap writes
 * the level as JSON under Scene.DataPath and advances the level number, so the number must be set
 * back before the saved level can be played.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class CreateTests
{
	static LevelGenerator Generator { get { return LevelGenerator.instance; } }

	[Fact]
	public void ADesignIsPaintedConfirmedSavedAndThenPlayedInPuzzleMode ()
	{
		Scene.Start ("wait 3", "click create", "wait 1");
		Assert.Contains ("[taps] 1 flip", Scene.Run ("tap 2,2", "wait 1"));
		Assert.Contains ("screen CreateGame: save, back", Scene.Run ("look"));

		string confirm = Scene.Run ("click save", "wait 1", "look");
		Assert.Contains ("[alert] confirm the design", confirm);
		Assert.Contains ("screen CreateGame: hint, back", confirm);
		// After save, block [1,1] holds target index 1 from the earlier tap on 2,2, until the
		// confirming tap resets it to 0.
		Assert.Equal (1, Generator.PlayerLevel [1, 1].targetIndex);

		Assert.Contains ("[alert] saving", Scene.Run ("tap 2,2", "wait 1.5"));
		string saved = File.ReadAllText (Scene.DataPath + "/Resources/Levels/Stage_1/Level_1.txt");
		Assert.Contains ("\"1,1\":\"1,0\"", saved);
		Assert.EndsWith ("\"numberOfTaps\":1}", saved);
		Assert.Equal (0, Generator.PlayerLevel [1, 1].targetIndex);
		Assert.Equal (2, Generator.LevelNumber);

		Generator.LevelNumber = 1;
		Generator.PlayGame ();
		Assert.Contains ("[goal] goal - 1 flip", Scene.Run ("wait 2.5"));
		Assert.Equal (1, Generator.PlayerLevel [3, 3].targetIndex);
		Assert.Equal (0, Generator.PlayerLevel [4, 4].targetIndex);
	}

	[Fact]
	public void SavingIntoAMissingStageFolderWritesNothingAndKeepsTheLevelNumber ()
	{
		Scene.Start ("wait 3");
		// Stage_9 has no folder, so the write throws, nothing is created and the level number
		// stays at 1.
		Generator.StageNumber = 9;
		string output = Scene.Run ("click create", "wait 1", "tap 2,2", "wait 1", "click save", "wait 1", "tap 2,2", "wait 1.5");
		Assert.Contains ("DirectoryNotFoundException", output);
		Assert.False (Directory.Exists (Scene.DataPath + "/Resources/Levels/Stage_9"));
		Assert.Equal (1, Generator.LevelNumber);
	}
}
