/*
 * Drives the chaser mode through Scene commands and checks two things: the logged text-mesh lines,
 * printed as "[name] text", and the generator's state. The tests cover the tutorial, a placed
 * level, a solve, a timeout, the return to the menu, and a tap that lands before placement ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChaserTests
{
	static LevelGenerator Generator { get { return LevelGenerator.instance; } }

	/// <summary>
	/// The centres of the first steps placed: Chaser seeds Random with 1 and nothing else draws
	/// from it until a tap.
	/// </summary>
	static string[] PlacedSteps (int count)
	{
		// Replaying seed 1 predicts Chaser's draws. Each step takes two numbers in 0..7, in order,
		// as the tap's two coordinates.
		UnityEngine.Random.seed = 1;
		return Enumerable.Range (0, count).Select (i => "tap " + UnityEngine.Random.Range (0, 8) + "," + UnityEngine.Random.Range (0, 8)).ToArray ();
	}

	[Fact]
	public void ChaserCountsDownAndASolvedLevelAddsTimeAndMovesOnUntilTimeRunsOut ()
	{
		string tutorial = Scene.Start ("wait 3", "click chaser", "wait 5");
		Assert.Contains ("[alert] flip the blocks to match the outline", tutorial);
		// The countdown line has not appeared yet while the tutorial is showing.
		Assert.DoesNotContain ("time left", tutorial);

		string placed = Scene.Run ("wait 4.3", "look");
		Assert.Equal (1, PlayerPrefs.GetInt ("HasSeenChaserTutorial"));
		Assert.Contains ("[goal] stage 1 - level 1\n[alert] stage 1 - level 1", placed);
		Assert.Contains ("[taps] time left - 09 seconds", placed);
		var blocks = Generator.PlayerLevel.Cast<ColorBlock> ().ToList ();
		Assert.All (blocks, b => Assert.Equal (GameScene.Palette [b.targetIndex], b.outline.color));
		Assert.Contains (blocks, b => b.targetIndex != 0);

		// With chaserLevel set to 5, tapping the first two placed steps half a second apart is
		// expected to solve the level and open stage 2.
		Generator.chaserLevel = 5;
		string solved = Scene.Run (PlacedSteps (2).SelectMany (tap => new [] { tap, "wait 0.5" }).ToArray ());
		Assert.Contains ("[goal] stage 2 - level 1", solved);
		Assert.Equal (2, Generator.StageNumber);

		// Fifteen seconds with no taps runs the clock out, and the score line names the furthest
		// stage reached.
		Assert.Contains ("[score] you got to stage 2 - level 1, well done!", Scene.Run ("wait 15", "look"));
		Assert.Contains ("screen MainMenuScreen_Standalone", Scene.Run ("click back", "wait 1", "look"));
	}

	[Fact]
	public void ATapMatchingTheTargetsWhileTheyArePlacedIsNoWin ()
	{
		Scene.Start ("wait 3");
		PlayerPrefs.SetInt ("HasSeenChaserTutorial", 1);
		Scene.Run ("click chaser", "wait 1.7");
		Scene.Run (PlacedSteps (1).Concat (new [] { "wait 0.5" }).ToArray ());
		Assert.Equal (1, Generator.chaserLevel);
	}
}
