using UnityEngine;
using Swarmination;

/// <summary>
/// Plain class, created on first use, holding the game's achievement stats.
/// </summary>
public class AchievementManager
{
	static AchievementManager _instance;

	public static AchievementManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new AchievementManager ();
			return _instance;
		}
	}

	public AchievementSystem achievementSystem = new AchievementSystem ();
}

namespace Swarmination
{
	/// <summary>
	/// Stats are running counts kept in PlayerPrefs under "stat_" and their name.
	/// </summary>
	public class AchievementSystem
	{
		public void TrackStat (string statName, int count)
		{
			PlayerPrefs.SetInt ("stat_" + statName, PlayerPrefs.GetInt ("stat_" + statName, 0) + count);
		}
	}
}
