/*
 * Checks on a fresh scene that UnlockManager turns taps against a goal into stars saved in
 * PlayerPrefs, counts five-star results and never lowers a saved score, and that LevelLoader saves
 * a level's JSON and loads it back with its tap goal.
 */
using System.Collections;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

public class SaveAndScoreTests
{
	[Fact]
	public void StarsFollowTheTapsOverTheGoalAndAReplayNeverLowersThem ()
	{
		Scene.Start ();
		UnlockManager.SetLevelScore (1, 1, 6, 6);
		Assert.Equal (5, UnlockManager.GetLevelScore (1, 1));
		Assert.Equal (1, PlayerPrefs.GetInt ("stat_five_star"));

		// Each extra tap over the goal of 6 should give these stars; for example, 8 taps is 2
		// over, so index 1 and 4 stars.
		int[] starsForTapsOver = { 4, 4, 3, 2, 1 };
		for (int over = 1; over <= 5; over++)
		{
			UnlockManager.SetLevelScore (1, 2, 6 + over, 6);
			Assert.Equal (starsForTapsOver [over - 1], PlayerPrefs.GetInt ("sector_1_level2_score"));
			// Clearing the key lets each round score from nothing, since a saved score is never
			// lowered.
			PlayerPrefs.DeleteKey ("sector_1_level2_score");
		}

		// Far more taps than the goal would score low, yet the earlier 5 stays.
		UnlockManager.SetLevelScore (1, 1, 12, 6);
		Assert.Equal (5, UnlockManager.GetLevelScore (1, 1));
	}

	[Fact]
	public void ASavedLevelIsLoadedBackWithItsTaps ()
	{
		Scene.Start ();
		LevelGenerator.instance.StageNumber = 2;
		LevelGenerator.instance.LevelNumber = 7;
		var level = new JSONObject ();
		level ["0,0"] = 2;
		level ["1,0"] = "1,2";
		IEnumerator save = LevelLoader.instance.DoSaveLevel (level, 5);
		// DoSaveLevel is a coroutine, so draining MoveNext runs the whole save here without the
		// engine loop.
		while (save.MoveNext ()) { }

		JSONObject loaded = null;
		int taps = 0;
		LevelLoader.instance.LoadLevel ((obj, username, desiredScore) => { loaded = obj; taps = desiredScore; }, 2, 7);
		// The load callback runs only after an engine step, so loaded and taps stay unset until
		// then.
		EngineHost.Step ();

		Assert.Equal (5, taps);
		Assert.Equal (2, loaded ["0,0"].Number);
		Assert.Equal ("1,2", loaded ["1,0"].Str);
		Assert.True (UnlockManager.isLevelUnlocked (2, 7) && UnlockManager.isStageUnlocked (2));
	}
}
