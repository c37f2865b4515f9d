/*
 * Plays puzzle levels through Scene commands. It covers the selection screens with locks and
 * stars, flipping, the target preview on Mouse1 and reset on Mouse2, and special blocks. It also
 * covers wins that save stars and unlock the next level or stage, and taps that arrive mid-flip.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PuzzleTests
{
	static LevelGenerator Generator { get { return LevelGenerator.instance; } }

	/// <summary>
	/// Boots, then starts the level as a level button does, and waits for the alert and the
	/// target to have been shown.
	/// </summary>
	static string Play (int stage, int level, params string[] commands)
	{
		Scene.Start ("wait 3");
		Generator.StageNumber = stage;
		Generator.LevelNumber = level;
		Generator.PlayGame ();
		return Scene.Run (new [] { "wait 2.5" }.Concat (commands).ToArray ());
	}

	static string Taps (params string[] blocks)
	{
		// Each tap is followed by 1.5 seconds so its flip finishes, since a tap sent sooner is
		// dropped.
		return Scene.Run (blocks.SelectMany (b => new [] { "tap " + b, "wait 1.5" }).ToArray ());
	}

	[Fact]
	public void SelectShowsLocksAndStarsAndOpensStagesAndLevels ()
	{
		Scene.Start ();
		PlayerPrefs.SetInt ("HasSeenTutorial", 1);
		// These scores are expected to show as 5, 3 and 4 stars on levels 1 to 3 and as 1 star for
		// stage 1, while levels 4 and 5 stay locked.
		for (int level = 1; level <= 3; level++) UnlockManager.UnlockLevel (1, level);
		UnlockManager.SetLevelScore (1, 1, 1, 1);
		UnlockManager.SetLevelScore (1, 2, 5, 2);
		UnlockManager.SetLevelScore (1, 3, 4, 2);

		// Clicking locked stage 2 leaves the stage screen up, which the look confirms.
		string stages = Scene.Run ("wait 3", "click play", "wait 1", "click stage 2", "wait 1", "look");
		Assert.Contains ("screen StageSelectionScreen: stage 1 (1 stars), stage 2 (locked), back", stages);
		string levels = Scene.Run ("click stage 1", "wait 1", "click level 4", "wait 1", "look");
		Assert.Contains ("screen LevelSelectionScreen: level 1 (5 stars), level 2 (3 stars), level 3 (4 stars), level 4 (locked), level 5 (locked)", levels);
		Assert.Contains ("[goal] goal - 2 flips\n[alert] stage 1 - level 3", Scene.Run ("click level 3", "wait 1"));
	}

	[Fact]
	public void PlayFlipsPreviewsHintsResetsAndGoesBack ()
	{
		string shown = Play (1, 1, "look");
		Assert.Contains ("[goal] goal - 1 flip\n[alert] stage 1 - level 1", shown);
		Assert.Contains ("shown: tutorial 1", shown);

		Assert.Contains ("[taps] 1 flip", Scene.Run ("tap 2,2", "wait 1"));
		// The asterisks mark the 3x3 square around 2,2 that the tap flipped.
		Assert.Contains ("00000000\n0***0000\n0***0000\n0***0000\n00000000\n", Scene.Run ("look"));
		// Holding Mouse1 shows the target pattern; releasing it and clicking Mouse2 resets the
		// level and empties the taps line.
		Assert.Contains ("00111000\n00111000\n00111000\n", Scene.Run ("key Mouse1 down", "wait 0.5", "look"));
		Assert.Contains ("[taps] \n", Scene.Run ("key Mouse1 up", "key Mouse2 down", "key Mouse2 up", "wait 0.5"));
		Assert.All (Generator.PlayerLevel.Cast<ColorBlock> (), b => Assert.Equal (0, b.colIndex));
		// Counts occurrences of "flip" in the output, so two taps must give exactly two.
		Assert.Equal (2, Taps ("2,2", "2,2").Split ("flip").Length - 1);

		Assert.Contains ("screen LevelSelectionScreen", Scene.Run ("click back", "wait 1", "look"));
		Assert.False (TutorialManager.instance.Tutorials [0].activeSelf);
	}

	[Fact]
	public void ARepeaterFlipsAroundItselfAndAnExtenderTwoBlocksAround ()
	{
		Play (1, 5, "key Mouse1 down", "wait 0.5");
		// The special block at [4,3] keeps its colour through the preview, after release and after
		// the tap on 5,2.
		Assert.Equal (Generator.SpecialBlockColors [0], Generator.PlayerLevel [4, 3].sprite.color);
		Scene.Run ("key Mouse1 up", "wait 0.5");
		Assert.Equal (Generator.SpecialBlockColors [0], Generator.PlayerLevel [4, 3].sprite.color);
		Taps ("5,2");
		Assert.Equal (Generator.SpecialBlockColors [0], Generator.PlayerLevel [4, 3].sprite.color);
		Assert.Equal (1, Generator.PlayerLevel [3, 4].colIndex);
		Assert.Equal (0, Generator.PlayerLevel [3, 5].colIndex);
		Assert.Equal (2, Generator.PlayerLevel [4, 2].colIndex);

		Play (1, 7);
		Taps ("2,2");
		// The tap on 2,2 in level 7 is expected to reach [5,5] and [1,5] but not [6,5].
		Assert.Equal (1, Generator.PlayerLevel [5, 5].colIndex);
		Assert.Equal (1, Generator.PlayerLevel [1, 5].colIndex);
		Assert.Equal (0, Generator.PlayerLevel [6, 5].colIndex);
	}

	[Fact]
	public void AWinSavesTheStarsAndMovesOnToTheNextLevelAndStage ()
	{
		Play (1, 1);
		Assert.Contains ("[alert] stage 1 - level 2", Taps ("3,3", "3,3") + Scene.Run ("wait 2"));
		Assert.Equal (5, UnlockManager.GetLevelScore (1, 1));
		Assert.True (UnlockManager.isLevelUnlocked (1, 2));
		Assert.Equal (2, Generator.LevelNumber);

		Play (1, 8);
		Assert.Contains ("[alert] stage 2 - level 1", Taps ("1,2", "1,2", "1,2", "3,3", "6,5", "4,6") + Scene.Run ("wait 2"));
		Assert.Equal (4, UnlockManager.GetLevelScore (1, 8));
		Assert.True (UnlockManager.isStageUnlocked (2));
	}

	[Fact]
	public void ATapDuringAFlipIsDroppedAndColoursWrapAtTheStagesCap ()
	{
		// The tap on 7,7 arrives before the first flip ends, so only one tap counts.
		Play (1, 1, "tap 0,0", "tap 7,7", "wait 1");
		Assert.Equal (0, Generator.PlayerLevel [7, 7].colIndex);
		Assert.Equal (1, Generator.TotalTaps);

		// Three taps on 0,0 leave index 1 in stage 1, while in stage 2 three taps reach 3 and a
		// fourth wraps to 1.
		Taps ("0,0", "0,0");
		Assert.Equal (1, Generator.PlayerLevel [0, 0].colIndex);
		Play (2, 1);
		Taps ("0,0", "0,0", "0,0");
		Assert.Equal (3, Generator.PlayerLevel [0, 0].colIndex);
		Taps ("0,0");
		Assert.Equal (1, Generator.PlayerLevel [0, 0].colIndex);
	}
}
