/*
 * One level button. On enable it works out whether its level is unlocked for the stage in
 * LevelSelection.CurrentlySelectionStage. An unlocked level shows its stars and listens for
 * clicks; a locked one hides the stars and disables the button. A click hides all screens and, 0.3
 * s later, starts the level through LevelGenerator.
 */
using UnityEngine;
using System.Collections;

public class LevelSelector : MonoBehaviour 
{
	private tk2dUIItem item;
	private tk2dSlicedSprite sprite;
	private tk2dTextMesh text;
	
	public int levelID;
	public bool overrideUnlocked;
	public bool isUnlocked;
	public LevelSelection controller;

	public tk2dSprite[] stars;
	
	public tk2dUIUpDownHoverButton btn;
	public GameObject upGameObject;
	public GameObject downGameObject;
	public GameObject hoverGameObject;
	public GameObject lockedGameObject;

	public void CheckUnlocked ()
	{
		// overrideUnlocked stores the unlock in PlayerPrefs, so the level stays unlocked
		// afterwards.
		if (overrideUnlocked)
		{
			UnlockManager.UnlockLevel (LevelSelection.CurrentlySelectionStage, levelID);
		}
		
		if (UnlockManager.isLevelUnlocked(LevelSelection.CurrentlySelectionStage, levelID))
		{
			isUnlocked = true;
		}
		else
		{
			isUnlocked = false;
		}
	}
	
	void OnEnable ()
	{
		if (item == null)
		{
			item = GetComponentInChildren<tk2dUIItem> ();
			sprite = GetComponentInChildren<tk2dSlicedSprite> ();
			text = GetComponentInChildren<tk2dTextMesh> ();
		}
		
		CheckUnlocked ();
		
		if (isUnlocked)
		{
			// Subscribed only when unlocked; OnDisable removes the handler under the same
			// isUnlocked check.
			item.OnClick += OnClick;
			btn.enabled = true;

			int score = UnlockManager.GetLevelScore (LevelSelection.CurrentlySelectionStage, levelID);

			for (int i = 0; i < 5; i++)
			{
				stars [i].gameObject.SetActive (true);
				// stars needs at least five entries; a score of 3 lights stars 0 to 2 and dims
				// stars 3 and 4 to 0.4 alpha.
				bool star = (i + 1) <= score;
				Color starColor = star == true ? new Color(1, 1, 1, 1) : new Color (1, 1, 1, 0.4f);
				stars [i].color = starColor;
			}
		}
		else
		{
			btn.enabled = false;
			for (int i = 0; i < 5; i++)
			{
				stars[i].gameObject.SetActive (false);
			}
		}
	}
	
	void OnClick ()
	{
		UIManager.instance.ShowScreen (UIManager.ScreenType.None);
		StartCoroutine (StartLevel());
	}

	IEnumerator StartLevel ()
	{
		yield return new WaitForSeconds(0.3f);
		LevelGenerator.instance.StageNumber = LevelSelection.CurrentlySelectionStage;
		LevelGenerator.instance.LevelNumber = levelID;
		LevelGenerator.instance.PlayGame ();
	}
	
	void OnDisable ()
	{
		if (isUnlocked)
		{
			item.OnClick -= OnClick;
		}
		
		isUnlocked = false;
	}
}
