/*
 * Drives one stage tile on the level-select screen. On enable it decides whether the stage is
 * unlocked, hooks the click only in that case, and shows an average star rating. A click stores
 * the stage ID and opens the level selection screen. OnDisable clears isUnlocked, so each enable
 * works the state out again.
 */
using UnityEngine;

public class StageSelector : MonoBehaviour 
{
	private tk2dUIItem item;
	private tk2dSlicedSprite sprite;
	private tk2dTextMesh text;
	
	public int stageID;
	public bool overrideUnlocked = false;
	
	public bool forceLocked = false;
	public bool isUnlocked = false;
	
	public LevelSelection controller;	
	
	public tk2dUIUpDownHoverButton btn;
	
	public tk2dSprite[] stars;
	
	public GameObject upGameObject;
	public GameObject downGameObject;
	public GameObject hoverGameObject;
	public GameObject lockedGameObject;
		
	public void CheckUnlocked()
	{		
		// A forced lock is lifted for good once the game has been bought and the stage is
		// unlocked.
		if (forceLocked)
		{
			if (StoreManager.Instance.HasBroughtGame() && UnlockManager.isStageUnlocked (stageID))
			{
				forceLocked = false;
			}
		}

		if (overrideUnlocked) 
		{
			UnlockManager.UnlockStage (stageID);
		}

		if (UnlockManager.isStageUnlocked (stageID) && !forceLocked) 
		{
			isUnlocked = true;
		} 
		else 
		{
			isUnlocked = false;
		}
	}

	void OnEnable()
	{
		if( item == null )
		{
			item = GetComponentInChildren<tk2dUIItem>();
			sprite = GetComponentInChildren<tk2dSlicedSprite>();
			text = GetComponentInChildren<tk2dTextMesh>();
		}
		
		CheckUnlocked();
		
		if (isUnlocked) 
		{
			item.OnClick += OnClick;
			btn.enabled = true;
		} 
		else 
		{
			btn.enabled = false;
		}

		int maxStars = 0;

		if( isUnlocked )
		{
			for( int i = 1; i <= 8; i++ )
			{
				int score = UnlockManager.GetLevelScore( stageID, i );
				maxStars += score;
			}

			// The eight level scores are averaged and floored: scores summing to 20 give 2.5,
			// which shows two stars.
			maxStars = Mathf.FloorToInt( maxStars / 8f );

			for( int i = 0; i < 5; i++ )
			{
				// Stars up to the average are fully opaque and the rest are drawn at 40% alpha.
				bool filled = (i+1) <= maxStars;
				stars[i].gameObject.SetActive( true );
				Color starColor = filled ? new Color ( 1.0f, 1.0f, 1.0f, 1.0f ) : new Color ( 1.0f, 1.0f, 1.0f, 0.4f );
				stars[i].color = starColor;
			}
		}
		else
		{
			maxStars = 0;

			for( int i = 0; i < 5; i++ )
			{
				stars[i].gameObject.SetActive( false );
			}
		}
	}

	void OnClick()
	{
		LevelSelection.CurrentlySelectionStage = stageID;
		UIManager.instance.ShowScreen( UIManager.ScreenType.LevelSelectionScreen );
	}
	
	void OnDisable()
	{
		// Unsubscribes only when OnEnable subscribed, since both depend on isUnlocked.
		if(isUnlocked)
		item.OnClick -= OnClick;
		isUnlocked = false;
	}
}
