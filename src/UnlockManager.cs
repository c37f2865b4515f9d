/*
 * Keeps unlock flags and best star scores in PlayerPrefs, keyed by stage and level; a missing key
 * reads as locked or zero.
 */
using UnityEngine;

public static class UnlockManager
{
	public static bool isLevelUnlocked (int stage, int level)
	{
		return PlayerPrefs.GetInt ("sector_" + stage + "_level_unlocked_" + level, 0) == 1;
	}
	
	public static void UnlockLevel (int stage, int level)
	{
		PlayerPrefs.SetInt ("sector_" + stage + "_level_unlocked_" + level, 1);
	}

	public static int GetLevelScore (int stage, int level)
	{
		return PlayerPrefs.GetInt ("sector_" + stage + "_level" + level + "_score", 0);
	}
	
	public static void SetLevelScore (int stage, int level, int score, int desiredScore)
	{
		int result = 0;
		
		// Stars come from taps over the target: 0 or fewer gives 5, 1 or 2 gives 4, 3 gives 3, 4
		// gives 2, and more gives 1. With a target of 6 and a score of 9, the result is 3 stars.
		if (score <= desiredScore)
		{
			result = 5;
			AchievementManager.Instance.achievementSystem.TrackStat ("five_star", 1);
		}
		else
		{
			int difference = score - desiredScore;
			if (difference > 0 && difference <= 2)
				result = 4;
			else if (difference > 2 && difference <= 3)
				result = 3;
			else if (difference > 3 && difference <= 4)
				result = 2;
			else 
				result = 1;
		}
		
		// Only a better result is stored, so a worse replay keeps the old best.
		if (GetLevelScore(stage, level) < result)
			PlayerPrefs.SetInt ("sector_" + stage + "_level" + level + "_score", result);
	}

	public static bool isStageUnlocked (int stage)
	{
		return PlayerPrefs.GetInt ("sector_unlocked_" + stage, 0) == 1;
	}
	
	public static void UnlockStage (int stage)
	{
		PlayerPrefs.SetInt ("sector_unlocked_" + stage, 1);
	}
	
	public static void LockStage (int stage)
	{
		PlayerPrefs.DeleteKey ("sector_unlocked_" + stage);
	}	
}
