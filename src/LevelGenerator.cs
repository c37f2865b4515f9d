/*
 * Builds a width-by-height grid of ColorBlock objects, turns clicks and touches into colour flips
 * on square areas of that grid, and checks each mode's win rule once the flips finish. InitGame
 * shows the screen, destroys any old grid, spawns a new one and then loads content. Puzzle and
 * Challenge levels arrive through LevelLoader's LevelReady callback. Chaser levels are generated
 * step by step against a countdown, and Create lets the player paint a design that becomes the
 * level's targets. Flips run as coroutines counted in flipCount, and canPlay gates Update during
 * loading and transitions. PlayerLevel, StageNumber, LevelNumber, TotalTaps and chaserTimeLeft are
 * shared by all modes.
 */
using UnityEngine;
using System.Collections;
using Swarmination;
using Boomlagoon.JSON;
using System.Collections.Generic;

/// <summary>
/// PlayerLevel is null between DestroyLevel and the next InitGame, and several methods index it
/// without a null check, so they rely on a grid existing.
/// </summary>
public class LevelGenerator : MonoSingleton<LevelGenerator> {
	
	/// <summary>
	/// Puzzle loads a numbered stage and level, Challenge downloads one through LevelLoader, Create
	/// lets the player design, and Chaser generates timed levels.
	/// </summary>
	public enum GameType {
		Puzzle,
		Create,
		Challenge,
		Chaser
	}
	
	public GameObject Sprite;
	/// <summary>
	/// Indexed [x, y] with 0 &lt;= x &lt; width and 0 &lt;= y &lt; height; each block's GameObject
	/// is named "x,y" so a raycast hit can be mapped back here.
	/// </summary>
	public ColorBlock[,] PlayerLevel;
	/// <summary>
	/// Index 0 is the blank colour every block resets to; the preview and chaser target cycles wrap
	/// back to 1, never to 0.
	/// </summary>
	public Color[] Colors;
	/// <summary>
	/// Element 0 colours Repeater blocks and element 1 colours Extender blocks, whatever their
	/// colour index.
	/// </summary>
	public Color[] SpecialBlockColors;
	public Color VisualizedColor;
	public int width;
	public int height;
	public int SpriteWidth;
	public int SpriteHeight;
	public LayerMask mask;
	public bool canPlay;
	GameType currentGameType;
	
	public AudioClip[] flippedNoise;
	
	int xOffset;
	int yOffset;
	/// <summary>
	/// Number of FlipThem coroutines still running; taps are ignored until it is back to zero.
	/// </summary>
	int flipCount;
	int CurrentXPosition;
	int CurrentYPosition;
	public Vector3 shakeAnimation;
	
	public int StageNumber;
	public int LevelNumber;
	public int LevelNumberOfTaps;
	public int TotalTaps;
	
	/// <summary>
	/// -1 in both means no preview is currently drawn.
	/// </summary>
	int LastVisualizedX = -1;
	int LastVisualizedY = -1;
	
	public int chaserLevel = 1;
	public int chaserStageNumber = 1;
	
	/// <summary>
	/// True while ChaserLevel is still adding target steps; CheckWinCondition_Chaser does not
	/// advance the level during that time.
	/// </summary>
	bool isPlacingLevel = false;
	/// <summary>
	/// Seconds left in Chaser mode; it drops only while chaserLevelPaused is false, gains 2 per
	/// completed level and 1 per flip pass that hit every target.
	/// </summary>
	float chaserTimeLeft = 10;
	bool chaserLevelPaused = true;
	
	GameScreen screen = null;
	
	/// <summary>
	/// False while a Create design is being painted; SaveLevel sets it so the next finished flips
	/// are checked by CheckWinCondition_Create.
	/// </summary>
	bool createConfirmDesign = false;
	
	/// <summary>
	/// Blocks Visualize so the preview tint does not overwrite the target colours shown as hints.
	/// </summary>
	bool isShowingHints = false;
	
	public void CreateLevel(){
		InitGame(GameType.Create);
	}
	
	public void PlayGame(){
		InitGame(GameType.Puzzle);
	}
	
	void PlayUserMapsGame(){
		InitGame(GameType.Challenge);
	}
	
	void PlayChaser(){
		chaserLevel = 1;
		chaserStageNumber = 1;
		InitGame(GameType.Chaser);
	}
	
	/// <summary>
	/// The screen is shown first so that currentUIScreen is the new screen when it is cast to
	/// GameScreen in the second switch.
	/// </summary>
	void InitGame(GameType mode){
		
		OuyaInputController.instance.currentScreen = null;
		OuyaInputController.instance.currentButton = null;
		GA.API.Design.NewEvent("started_game_" + mode);
		canPlay = false;
		
		currentGameType = mode;
		
		switch(mode){
		case GameType.Challenge:
			UIManager.instance.ShowScreen(UIManager.ScreenType.Game);
			break;	
		case GameType.Puzzle:
			UIManager.instance.ShowScreen(UIManager.ScreenType.Game);
			break;
		case GameType.Chaser:
			UIManager.instance.ShowScreen(UIManager.ScreenType.Game);
			break;
		case GameType.Create:
			UIManager.instance.ShowScreen(UIManager.ScreenType.CreateGame);
			break;
		}
		
		//kill the last level
		DestroyLevel();
		
		//create the level
		PlayerLevel = new ColorBlock[width,height];
		
		isShowingHints = false;
		
		// With width 6, xOffset is 3 and i runs from -3 to 2, giving indices 0 to 5; with
		// SpriteWidth 10 the x positions run from -25 to 25, centred on this transform.
		xOffset = Mathf.CeilToInt(width / 2);
		yOffset = Mathf.CeilToInt(height / 2);
		
		for(int i = -xOffset; i < xOffset; i++){
			for(int j = -yOffset; j < yOffset; j++){
				Vector3 pos = new Vector3((i * SpriteWidth) + SpriteWidth/2, (j * SpriteHeight) + SpriteHeight/2, transform.position.z);
				SpawnBlock(pos, i + xOffset, j + yOffset);
				
			}
		}
		
		// Content is loaded only after every block exists, because the loaders write into
		// PlayerLevel.
		switch(mode){
		case GameType.Create:
			canPlay = true;
			screen = (GameScreen) UIManager.instance.currentUIScreen;
			((CreateScreen) UIManager.instance.currentUIScreen).HideSaveButton();
			ResetLevel(false);
			break;
		case GameType.Puzzle:
			LoadLevel(GameType.Puzzle);
			screen = (GameScreen) UIManager.instance.currentUIScreen;
			screen.SetBackButton("ShowLevelSelect");
			break;
		case GameType.Challenge:
			screen = (GameScreen) UIManager.instance.currentUIScreen;
			screen.SetBackButton("ShowMainMenu");
			LoadLevel(GameType.Challenge);
			break;
		case GameType.Chaser:
			
			StageNumber = 1;
			screen = (GameScreen) UIManager.instance.currentUIScreen;
			screen.SetBackButton("ShowMainMenu");
			
			chaserLevelPaused = true;
			// The countdown starts while paused; ChaserLevel unpauses it after the stage banner.
			ChaserCountdown();
			isPlacingLevel = false;
			
			LoadLevel(GameType.Chaser);
			
			break;
		}
		
		
	}
	
	void ChaserCountdown(){
		chaserTimeLeft = 10;
		StartCoroutine("ChaserCountdownTimer");
	}
	
	/// <summary>
	/// Runs every frame until the time reaches zero, then shows the game over screen and destroys
	/// the level. ToString("00") rounds to the nearest second, so 1.4 shows "01" and uses the
	/// singular text.
	/// </summary>
	IEnumerator ChaserCountdownTimer(){		
		
		while(true){
			
			yield return 0;
			
			if(!chaserLevelPaused){
				
				chaserTimeLeft -= Time.deltaTime;				
				if(chaserTimeLeft <= 0){
					chaserTimeLeft = 0;
					UIManager.instance.ShowScreen( UIManager.ScreenType.ChaserGameOver );
					LevelGenerator.instance.DestroyLevel();
					break;
				}
				
				if(chaserTimeLeft.ToString("00") == "01"){
					screen.SetTapText( string.Format( "time left - {0} second", chaserTimeLeft.ToString("00") ) );
				} else {
					screen.SetTapText( string.Format( "time left - {0} seconds", chaserTimeLeft.ToString("00") ) );					
				}
			}
		}
		
	}
	
	
	/// <summary>
	/// While finger 0 has not ended, the block under the mouse gets a preview. On the frame it
	/// ends, and only with no flips running, the touched block starts a flip and counts one tap.
	/// </summary>
	void Update(){
		
		
		if(!canPlay){
			return;
		}
		
		if(PlayerLevel == null){
			return;
		}
		
		bool isTouchingScreen = true;
		
		//see if we've stopped touching the screen (on mobile)
		bool wasTouchingScreen = FingerGestures.GetFinger(0).Phase == FingerGestures.FingerPhase.Ended;
		
		//mouse button shortcuts for hints and resetting
		if(Input.GetKeyDown(KeyCode.Mouse1)){
			// Holding the right mouse button shows the targets and releasing it restores them; the
			// middle button goes through the overload that records a reset stat.
			OnToggleHintOn();
		}
		if(Input.GetKeyUp(KeyCode.Mouse1)){
			OnToggleHintOff();
		}
		if(Input.GetKeyUp(KeyCode.Mouse2)){
			ResetLevel();
		}
		
		if(isTouchingScreen && !wasTouchingScreen){
			
			//get raycast of where cursor is
			Vector2 touchPos = Input.mousePosition;
			Ray ray = Camera.main.ScreenPointToRay(touchPos);
			RaycastHit rayHit;
			
			int x = -1;
			int y = -1;
			
			// A miss leaves x and y at -1, which makes Visualize clear the old preview.
			if (Physics.Raycast(ray, out rayHit, 100, mask)){
				
				// get name of object being hit (this has an x,y position saved there)
				var str = rayHit.collider.name;
				
				// parse string (heh) and get x,y position
				x = int.Parse(str.Split(","[0])[0]);
				// A collider named "3,5" gives x = 3 and y = 5, the name SpawnBlock assigned.
				y = int.Parse(str.Split(","[0])[1]);
				
				CurrentXPosition = x;
				CurrentYPosition = y;
				
			}
			
			Visualize(x,y);
			
		}
		
		// Requiring flipCount == 0 keeps a second tap from starting while animations from the last
		// one are still changing blocks.
		if(wasTouchingScreen && flipCount == 0){
			
			//get raycast of where cursor is
			Vector2 touchPos = FingerGestures.GetFinger(0).Position;
			
			Ray ray = Camera.main.ScreenPointToRay(touchPos);
			RaycastHit rayHit;
			
			if (Physics.Raycast(ray, out rayHit, 100, mask)){
				
				int x = -1;
				int y = -1;
				
				// get name of object being hit (this has an x,y position saved there)
				var str = rayHit.collider.name;
				
				// parse string (heh) and get x,y position
				x = int.Parse(str.Split(","[0])[0]);
				y = int.Parse(str.Split(","[0])[1]);
				
				CurrentXPosition = x;
				CurrentYPosition = y;
				
				StartCoroutine(StartFlipping(x,y));
				IncrementTapCounter(1);
			}
		}
	}
	
	/// <summary>
	/// Normal blocks tween to Colors[colIndex]; special blocks are set at once to their fixed
	/// colour.
	/// </summary>
	void UpdateVisualEffect(ColorBlock block, bool doShake = false){
		switch(block.TypeOfBlock){
			case ColorBlock.SpecialColorBlock.Normal:
				Color col = Colors[ block.colIndex ];
				TweenColor(block, block.sprite.color, col, doShake);
				break;
			case ColorBlock.SpecialColorBlock.Repeater:
				block.sprite.color = SpecialBlockColors[0];
				break;
			case ColorBlock.SpecialColorBlock.Extender:
				block.sprite.color = SpecialBlockColors[1];
				break;			
		}
	}
	
	/// <summary>
	/// Restores the 3x3 area around the previous preview, then tints each normal block in the 3x3
	/// area around (x, y) 80% toward the colour it would take next. With StageNumber 1, indices
	/// cycle 1, 2, 1, so colIndex 2 previews index 1 and colIndex 0 previews index 1.
	/// </summary>
	void Visualize(int x, int y){
		
		if(PlayerLevel == null){
			return;
		}
		
		if(isShowingHints)
			return;
		
		if(LastVisualizedX != -1 && LastVisualizedY != -1){
			for(int i = -1; i <= 1; i++){
				for(int j = -1; j <= 1; j++){
					
					if(LastVisualizedX + i < width && LastVisualizedX + i >= 0 &&
					   LastVisualizedY + j < height && LastVisualizedY + j >= 0){
						ColorBlock obj = PlayerLevel[LastVisualizedX + i, LastVisualizedY + j];
						// Only normal blocks were tinted, and special blocks keep their own colour.
						if( obj.TypeOfBlock == ColorBlock.SpecialColorBlock.Normal)
							obj.sprite.color = Colors[ obj.colIndex ];
					}
				}
			}
		}
		
		if(x == -1 && y == -1){
			LastVisualizedY = -1;
			LastVisualizedX = -1;
			return;
		}
		
		LastVisualizedY = y;
		LastVisualizedX = x;
		
		for(int i = -1; i <= 1; i++){
			for(int j = -1; j <= 1; j++){
				if(LastVisualizedX + i < width && LastVisualizedX + i >= 0 &&
					LastVisualizedY + j < height && LastVisualizedY + j >= 0){
					
					ColorBlock obj = PlayerLevel[LastVisualizedX + i, LastVisualizedY + j];
					
					if( obj.TypeOfBlock == ColorBlock.SpecialColorBlock.Normal){
						
						int newColIndex = obj.colIndex;
						newColIndex++;
						
						if(newColIndex >= Colors.Length || newColIndex > StageNumber + 1){
							newColIndex = 1;
						}
						
						obj.sprite.color = Color.Lerp( Colors[ obj.colIndex ], Colors[ newColIndex ], 0.8f);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Waits until every chained flip has finished, then runs the current mode's check. In Create
	/// mode before confirmation it clears hasFlipped so later taps can flip the same blocks, and
	/// offers the save button.
	/// </summary>
	IEnumerator StartFlipping(int x, int y){		
		
		// start the effect towards the direction of the touch
		StartCoroutine(FlipThem(x,y, null,2));
		
		// wait for all flipping effects to be done (flipCount is total flipping animations including direction of the touch)
		while(flipCount > 0){			
			yield return 0;
		}
		
		switch(currentGameType){
		case GameType.Create:
			if(createConfirmDesign){
				CheckWinCondition_Create();
			} else {
				for(int x1 = 0; x1 < width; x1++){
					for(int y1 = 0; y1 < height; y1++){
						PlayerLevel[x1,y1].hasFlipped = false;
					}
				}
				
				((CreateScreen) UIManager.instance.currentUIScreen).ShowSaveButton();
			}
			break;
		case GameType.Puzzle:
			CheckWinCondition_Puzzler();
			break;
		case GameType.Challenge:
			CheckWinCondition_Puzzler();
			break;
		case GameType.Chaser:
			CheckWinCondition_Chaser();
			break;
		}

	}
	
	/// <summary>
	/// Clears hasFlipped on every block for the next tap; the level is won when each Normal block's
	/// colIndex equals its targetIndex, and special blocks are ignored.
	/// </summary>
	void CheckWinCondition_Puzzler(){
		//win condition!
		bool didWin = true;
		bool didFail = true;
		
		//check if every block matches
		for(int x = 0; x < width; x++){
			for(int y = 0; y < height; y++){
				//reset all blockchanger values
				PlayerLevel[x,y].hasFlipped = false;
				
				if(PlayerLevel[x,y].TypeOfBlock == ColorBlock.SpecialColorBlock.Normal){
					//if doesnt match target color
					if(PlayerLevel[x,y].colIndex != PlayerLevel[x,y].targetIndex){
						didWin = false;
					}
					
					if(PlayerLevel[x,y].colIndex != 0 && PlayerLevel[x,y].targetIndex != 0){
						didFail = false;
					}
				}
				
			}
		}
		
		//if level completed
		if(didWin){
			
			// The score is saved before LevelNumber advances, so it is recorded for the level just
			// finished. A downloaded challenge is no puzzle level and saves none.
			if(currentGameType == GameType.Puzzle)
				UnlockManager.SetLevelScore(StageNumber,LevelNumber,TotalTaps, LevelNumberOfTaps);
		
			//onward to next level
			LevelNumber++;
			// Eight levels per stage: finishing stage 1 level 8 moves on to stage 2 level 1.
			if(LevelNumber > 8){
				StageNumber++;
				LevelNumber = 1;
			}
			
			// Once progress reaches stage 2 without a purchase, the ThankYou screen replaces the
			// next level.
			if(StageNumber > 1)
				if(!StoreManager.Instance.HasBroughtGame()){
					UIManager.instance.ShowScreen(UIManager.ScreenType.ThankYou);
					GA.API.Design.NewEvent("completed_demo");
					DestroyLevel();
				}else{
					StartCoroutine(FullEffect(true));
				}
			else
				StartCoroutine(FullEffect(true));
			
		}
		
	}
	
	/// <summary>
	/// Uses the same match test as the puzzle check; once the replayed design matches, it is
	/// uploaded through DoSaveLevel.
	/// </summary>
	void CheckWinCondition_Create(){
		//win condition!
		bool didWin = true;
		bool didFail = true;
		
		//check if every block matches
		for(int x = 0; x < width; x++){
			for(int y = 0; y < height; y++){
				//reset all blockchanger values
				PlayerLevel[x,y].hasFlipped = false;
				
				if(PlayerLevel[x,y].TypeOfBlock == ColorBlock.SpecialColorBlock.Normal){
					//if doesnt match target color
					if(PlayerLevel[x,y].colIndex != PlayerLevel[x,y].targetIndex){
						didWin = false;
					}
					
					if(PlayerLevel[x,y].colIndex != 0 && PlayerLevel[x,y].targetIndex != 0){
						didFail = false;
					}
				}
				
			}
		}
		
		//if level completed
		if(didWin){
			StartCoroutine(DoSaveLevel());
		}
		
	}
	
	/// <summary>
	/// Sweeps one column at a time to Colors[1], then back to Colors[0], then loads the next level
	/// of the same mode.
	/// </summary>
	IEnumerator FullEffect(bool transitionIn){
		TutorialManager.instance.HideTutorials();
		// Input stays off until the next level's ShowLevel or ChaserLevel enables it again.
		canPlay = false;
				
		for(int x = 0; x < width; x++){
			for(int y = 0; y < height; y++){	
				ColorBlock block = PlayerLevel[x,y];
				TweenColor(block,block.sprite.color, transitionIn ? Colors[1] : Colors[0] );			
			}
			
			yield return new WaitForSeconds(0.05f);
			
		}
		
		yield return new WaitForSeconds(0.2f);
		
		// The first pass sweeps to Colors[1] and starts the second pass, and the second pass loads
		// the next level of the current mode.
		if(transitionIn){
			StartCoroutine(FullEffect(false));
		} else {
			LoadLevel(currentGameType);
		}
	}
	
	/// <summary>
	/// hasFlipped is cleared before the early return, so flips made while targets are still being
	/// placed do not block later taps.
	/// </summary>
	void CheckWinCondition_Chaser(){
		//win condition!
		bool didWin = true;
		
		//check if every block matches
		for(int x = 0; x < width; x++){
			for(int y = 0; y < height; y++){
				PlayerLevel[x,y].hasFlipped = false;
				
				if(PlayerLevel[x,y].TypeOfBlock == ColorBlock.SpecialColorBlock.Normal){
					//if doesnt match target color
					if(PlayerLevel[x,y].colIndex != PlayerLevel[x,y].targetIndex){
						didWin = false;
					}
				}
				
			}
		}
		
		if(isPlacingLevel){
			return;
		}
		
		//if level completed
		if(didWin){
			chaserTimeLeft += 2;
			
			// A chaser stage has 4 + chaserStageNumber levels: after level 5 of stage 1, stage 2
			// begins at level 1. StageNumber, which limits how many colours cycle, stops at 8.
			if(chaserLevel == 4 + chaserStageNumber){
				if(StageNumber < 8){
					StageNumber++;
				}
				chaserStageNumber++;
				chaserLevel = 0;
			}
			
			chaserLevel ++;			
			
			CreateChaserLevel();
		}
	}
	
	/// <summary>
	/// Covers the square of offsets -(distance-1) to distance-1 around (x, y). For distance 2, x1
	/// and y1 take 0, -1, then 1, which makes a 3x3 area; for distance 3 they take 0, -1, -2, 2, 1,
	/// which makes a 5x5 area. Repeater and Extender blocks in the area start their own passes with
	/// distance 2 or 3.
	/// </summary>
	IEnumerator FlipThem(int x, int y, ColorBlock lastBlock = null, int distance = 2){
		flipCount++;
		
		// Chained passes wait 0.4 s so that each ring of the chain is seen one after another.
		if(lastBlock != null){
			yield return new WaitForSeconds(0.4f);
		}
		
		//if we're actually looking within the array
		if(x < width && x >= 0 && y < height && y >= 0){
			
			//get our flipping ColorBlock
			ColorBlock levelObj = PlayerLevel[x,y];
			
			//see if we can flip on this pass
			bool canFlip = !levelObj.hasFlipped;
			
			//so we dont run back onto the last thing we used to flip here
			if(lastBlock == levelObj){
				// Marking a special block that started this pass makes later passes aimed at it
				// stop, so two Repeaters in each other's area do not trigger each other forever.
				if(lastBlock.TypeOfBlock != ColorBlock.SpecialColorBlock.Normal){
					lastBlock.hasFlipped = true;
				}
			}
			
			//if we actually need to flip, and no other flipping is going on here
			if(canFlip && iTween.Count(levelObj.gameObject) == 0 ){
				
				bool isDone = false;
				
				bool didPlacePerfectly = true;
				
				int x1 = 0;
				int y1 = 0;
				
				//go through the specified block amount and flip
				while(!isDone){
					
					bool yIsDone = false;
					
					while(!yIsDone){
						
						//if go beyond boundaries, end this row
						if(x + x1 < width && x + x1 >= 0 && y + y1 < height && y + y1 >= 0){
							
							ColorBlock childObj = PlayerLevel[x + x1, y + y1];
							
							//if we're not the origin point, and this isn't the block we last hit
							if(childObj != lastBlock){
								
								switch(childObj.TypeOfBlock){
								case ColorBlock.SpecialColorBlock.Normal:
									childObj.SetColorIndex(childObj.colIndex + 1);
									
									if(childObj.colIndex != childObj.targetIndex){
										didPlacePerfectly = false;
									}
									
									UpdateVisualEffect(childObj, true);
									childObj.hasFlipped = true;
									break;
								case ColorBlock.SpecialColorBlock.Repeater:
									StartCoroutine(FlipThem(x + x1, y + y1, childObj, 2));
									break;
								case ColorBlock.SpecialColorBlock.Extender:
									StartCoroutine(FlipThem(x + x1, y + y1, childObj, 3));
									break;
								}
							}
						}
						
						//keep going, you're on a roll
						yield return new WaitForSeconds(0.01f);
						
						y1--;
						
						if(y1 == -distance){
							y1 = distance - 1;
						} else if(y1 == 0){
							yIsDone = true;
						}
						
					}
					
					x1--;
					
					if(x1 == -distance){
						x1 = distance - 1;
					} else if(x1 == 0){
						isDone = true;
					}
					
					tk2dUIAudioManager.Instance.Play(flippedNoise[Random.Range(0, flippedNoise.Length)]);
					
				}
								
				// Applies in every mode, but only the Chaser countdown reads chaserTimeLeft.
				if(didPlacePerfectly){
					//award extra time
					chaserTimeLeft += 1;
				}
				
			}
		}
		
		// Each early exit still reaches this decrement, which keeps flipCount balanced.
		flipCount--;
		yield return 0;
	}
	
	/// <summary>
	/// Turns the painted design into targets, then swaps the save button for the hint button.
	/// </summary>
	void OnSave(){
		
		SaveLevel();
		
		((CreateScreen) UIManager.instance.currentUIScreen).HideSaveButton();
		((CreateScreen) UIManager.instance.currentUIScreen).ShowHintButton();
	}
	
	/// <summary>
	/// Stores every block's GetJson under the key "x,y", the same format LevelReady reads, and
	/// uploads it with the number of taps used to replay it. Input is off during the upload.
	/// Afterwards a full reset clears targets and taps and leaves confirm mode.
	/// </summary>
	IEnumerator DoSaveLevel(){
		
		JSONObject level = new JSONObject();
		
		for(int x = 0; x < width; x++){
			for(int y = 0; y < height; y++){
				level[ x + "," + y] = PlayerLevel[x,y].GetJson();
			}
		}
		
		AlertManager.instance.ShowAlert("saving", string.Empty, false);
		((CreateScreen) UIManager.instance.currentUIScreen).HideSaveButton();
		((CreateScreen) UIManager.instance.currentUIScreen).HideHintButton();
		
		canPlay = false;
		
		yield return StartCoroutine( LevelLoader.instance.DoSaveLevel(level, TotalTaps) );
		
		GA.API.Design.NewEvent("created_level");
		canPlay = true;
		
		AlertManager.instance.HideAlert();
		ResetLevel(true);
		ResetTapCounter();
		
		createConfirmDesign = false;
		
		LevelNumber++;
		if(LevelNumber > 8){
			StageNumber++;
			LevelNumber = 1;
		}
		
	}
	
	/// <summary>
	/// The painted colours become targets and the board returns to index 0, so the player must
	/// reproduce the design; the taps for that run count from zero.
	/// </summary>
	public void SaveLevel(){
		
		//reset
		for(int x = 0; x < width; x++){
			for(int y = 0; y < height; y++){
				PlayerLevel[x,y].targetIndex = PlayerLevel[x,y].colIndex;
				PlayerLevel[x,y].colIndex = 0;
				PlayerLevel[x,y].hasFlipped = false;
				UpdateVisualEffect(PlayerLevel[x,y]);
			}
		}
		
		ResetTapCounter();
		
		AlertManager.instance.ShowAlert("confirm the design", string.Empty, true);
		
		createConfirmDesign = true;
	}
	
	/// <summary>
	/// Puzzle and Challenge load asynchronously and continue in LevelReady. Chaser seeds Random
	/// with 1, so the same sequence of random positions repeats on every run.
	/// </summary>
	public void LoadLevel(GameType type){
		if(type == GameType.Puzzle){
			LevelLoader.instance.LoadLevel( LevelReady, StageNumber, LevelNumber );
		} else if(type == GameType.Challenge){
			AlertManager.instance.ShowAlert("downloading a level", string.Empty, false);
			LevelLoader.instance.GetLevelFromTheWeb( LevelReady, LevelError );
		} else if(type == GameType.Chaser){
			Random.seed = 1;
			CreateChaserLevel();
		}
	}
	
	public void LevelError(){
		GA.API.Design.NewEvent("level_download_error");
		AlertManager.instance.ShowAlert("cant load level", string.Empty, true);
		UIManager.instance.ShowScreen(UIManager.ScreenType.StageSelectionScreen);
	}
	
	/// <summary>
	/// Each cell holds either a string "colour,type", where "2,1" gives targetIndex 2 and the block
	/// type with value 1, or a plain number, which is the targetIndex of a Normal block. Every
	/// block starts at colIndex 0 shown in Colors[0] with its outline hidden.
	/// </summary>
	void LevelReady(JSONObject level, string username, int desiredScore){
		AlertManager.instance.HideAlert();
		ResetLevel(false);
		ResetTapCounter();
		
		LevelNumberOfTaps = desiredScore;
		
		GA.API.Design.NewEvent("level_loaded");
		
		// The singular text is used only for a goal of 1 or less.
		if(desiredScore > 1){
			screen.SetGoalText(string.Format("goal - {0} flips", desiredScore));
		} else {
			screen.SetGoalText(string.Format("goal - {0} flip", desiredScore));
		}
		
		for(int x = 0; x < width; x++){
			for(int y = 0; y < height; y++){
				
				string objLevel = level[x + "," + y].Str;
				ColorBlock.SpecialColorBlock type = ColorBlock.SpecialColorBlock.Normal;
				
				int colInt = 0;
				
				if(objLevel != null){
					string[] split = objLevel.Split(","[0]);
					type = (ColorBlock.SpecialColorBlock) int.Parse( split[1] );
					colInt = int.Parse( split[0] );
				} else {
					colInt = (int) level[x + "," + y].Number;
				}
				
				PlayerLevel[x,y].colIndex = 0;
				PlayerLevel[x,y].targetIndex = colInt;
				PlayerLevel[x,y].hasFlipped = false;
				PlayerLevel[x,y].TypeOfBlock = type;
				
				PlayerLevel[x,y].sprite.color = Colors[ 0 ];		
				PlayerLevel[x,y].outline.gameObject.SetActive(false);
			}
		}
		
		LevelSelection.CurrentlySelectionStage = StageNumber;
		
		ResetTapCounter();
		
		StartCoroutine(ShowLevel());
		
	}
	
	/// <summary>
	/// Puzzle levels show a 1 s stage banner, then all modes that come through here show the
	/// targets as hints for 1 s; input is enabled only after that.
	/// </summary>
	IEnumerator ShowLevel(){
		
		if(currentGameType == GameType.Puzzle){
			AlertManager.instance.ShowAlert("stage " + StageNumber + " - level " + LevelNumber, string.Empty, false);
			yield return new WaitForSeconds(1.0f);
			AlertManager.instance.HideAlert();
		}
		
		TutorialManager.instance.ShowTutorialForLevelAndStage(LevelNumber, StageNumber);
		
		if(PlayerLevel != null){
			OnToggleHintOn();
		}
		
		yield return new WaitForSeconds(1.0f);
		if(PlayerLevel != null){
			OnToggleHintOff();
		}
		
		canPlay = true;
	}
	
	/// <summary>
	/// The full reset clears all targets so the new level is built from zero; the number of steps
	/// is the current chaser level.
	/// </summary>
	void CreateChaserLevel(){
				
		ResetLevel(true);
		StartCoroutine(ChaserLevel(chaserLevel));
		
	}
	
	/// <summary>
	/// Shows the instructions only the first time, using a PlayerPrefs flag, then a banner. It then
	/// starts the clock and input while still adding targets. The loop runs numberOfSteps + 1
	/// times, so level 1 makes 2 steps, each advancing the targets of a random 3x3 area once per
	/// second with the same wrap rule as Visualize.
	/// </summary>
	IEnumerator ChaserLevel(int numberOfSteps){
		
		canPlay = false;
		isPlacingLevel = true;
		
		int PosX = 0;
		int PosY = 0;
		
		
		if(PlayerPrefs.GetInt("HasSeenChaserTutorial", 0) == 0){
			AlertManager.instance.ShowAlert(
					"flip the blocks to match the outline,\nyou are against the clock.\n\ngood luck!",
					string.Empty,
					false );
			yield return new WaitForSeconds(5);
			AlertManager.instance.HideAlert();
			yield return new WaitForSeconds(0.7f);
			
			PlayerPrefs.SetInt("HasSeenChaserTutorial", 1);
		}
		
		chaserLevelPaused = true;
		
		screen.SetGoalText( string.Format("stage {0} - level {1}", chaserStageNumber, chaserLevel) );
		
		AlertManager.instance.ShowAlert("stage " + chaserStageNumber + " - level " + chaserLevel, string.Empty, false);
		yield return new WaitForSeconds(1.5f);
		AlertManager.instance.HideAlert();
		
		canPlay = true;
		chaserLevelPaused = false;
		
		while(numberOfSteps >= 0){
			
			//do random
			PosX = Random.Range(0, width);
			PosY = Random.Range(0, height);
			
			//replace the neighbouring blocks targetindex colors to go towards
			
			for(int i = -1; i <= 1; i++){
				for(int j = -1; j <= 1; j++){
					
					if(PosX + i < width && PosX + i >= 0 &&
					   PosY + j < height && PosY + j >= 0){
						
						ColorBlock childObj = PlayerLevel[PosX + i, PosY + j];
						
						int newColIndex = childObj.targetIndex;
						newColIndex++;
						
						if(newColIndex >= Colors.Length || newColIndex > StageNumber + 1){
							newColIndex = 1;
						}
						
						childObj.targetIndex = newColIndex;
						// The outline shows each block's target colour while the sprite shows its
						// current one.
						PlayerLevel[PosX + i, PosY + j].outline.color = Colors[childObj.targetIndex];
					}
				}
			}
			
			yield return new WaitForSeconds(1);
			
			numberOfSteps--;
		}
		
		isPlacingLevel = false;
		// Checked once placing ends, since the player may already have matched every target.
		CheckWinCondition_Chaser();
	}
	
	/// <summary>
	/// Records a "resets" stat; this is the overload the middle mouse button uses.
	/// </summary>
	public void ResetLevel(){
		AchievementManager.Instance.achievementSystem.TrackStat("resets", 1);
		ResetLevel(false);
	}
	
	/// <summary>
	/// fullReset also clears targets. Tweens are stopped and the scale is restored so that an
	/// interrupted shake cannot leave a block resized.
	/// </summary>
	public void ResetLevel(bool fullReset){
		for(int x = 0; x < width; x++){
			for(int y = 0; y < height; y++){
				PlayerLevel[x,y].colIndex = 0;
				PlayerLevel[x,y].hasFlipped = false;
				
				if(fullReset){
					PlayerLevel[x,y].targetIndex = 0;
				}
				
				iTween.Stop(PlayerLevel[x,y].gameObject);
				PlayerLevel[x,y].transform.localScale = Vector3.one;
				
				if(currentGameType == GameType.Chaser){
					PlayerLevel[x,y].outline.color = Colors[ PlayerLevel[x,y].targetIndex ];
					PlayerLevel[x,y].sprite.color = Colors[ PlayerLevel[x,y].colIndex ];
				} else {
					UpdateVisualEffect(PlayerLevel[x,y]);
				}
			}
		}
		
		ResetTapCounter();
	}
	
	/// <summary>
	/// Chaser mode skips this because its tap text shows the countdown.
	/// </summary>
	void ResetTapCounter(){
		if(currentGameType == GameType.Chaser){
			return;
		}
		TotalTaps = 0;
		screen.SetTapText(string.Empty);
	}
	
	public void OnToggleHintOn(){
		isShowingHints = true;
		//set PlayerLevel to target colors[colIndex]
		for(int x = 0; x < width; x++){
			for(int y = 0; y < height; y++){
				ColorBlock obj = PlayerLevel[x,y];
				// Special blocks have no target to show and keep their own colour.
				if( obj.TypeOfBlock == ColorBlock.SpecialColorBlock.Normal)
					TweenColor(obj, obj.sprite.color, Colors[ obj.targetIndex ] );
			}
		}
	}
	
	public void OnToggleHintOff(){
		isShowingHints = false;
		//set PlayerLevel to colors[colIndex], special blocks to their own colour
		for(int x = 0; x < width; x++){
			for(int y = 0; y < height; y++){
				UpdateVisualEffect(PlayerLevel[x,y]);
			}
		}
	}
	
	/// <summary>
	/// Stops every coroutine (flips, countdown, placement, transitions), so flipCount is set back
	/// to zero here since stopped FlipThem passes never decrement it. Calling it with no grid does
	/// nothing.
	/// </summary>
	public void DestroyLevel(){
		if(PlayerLevel != null){
			flipCount = 0;
			
			//if we have a level created
			for(int x = 0; x < width; x++){
				for(int y = 0; y < height; y++){
					Destroy(PlayerLevel[x,y].gameObject);
				}
			}
			
			AlertManager.instance.HideAlert();
			
			StopAllCoroutines();
			
			PlayerLevel = null;
		}
	}
	
	/// <summary>
	/// Ignored in Chaser mode; counts of 0 or 1 use the singular "flip".
	/// </summary>
	public void IncrementTapCounter(int count){
		if(currentGameType == GameType.Chaser){
			return;
		}
		AchievementManager.Instance.achievementSystem.TrackStat("taps", count);
		TotalTaps += count;
		
		if(TotalTaps <= 1){
			screen.SetTapText( string.Format( "{0} flip", TotalTaps ) );
		} else {
			screen.SetTapText( string.Format( "{0} flips", TotalTaps ));
		}
	}
	
	public void OnShowWebsite(){
		Application.OpenURL("http://www.studio.example");
	}
	
	/// <summary>
	/// The "x,y" name is what Update parses after a raycast hit. localPosition is set after
	/// parenting so pos is taken relative to this generator.
	/// </summary>
	void SpawnBlock(Vector3 pos, int x, int y){
		GameObject obj = Instantiate(Sprite, pos, Quaternion.identity) as GameObject;
		obj.transform.parent = this.transform;
		obj.name = "" + x + "," + y;
		
		obj.transform.localPosition = pos;
		
		PlayerLevel[x,y] = obj.GetComponent<ColorBlock>();
		
		TweenColor(PlayerLevel[x,y], Color.white, Colors[0], true);
	}
	
	/// <summary>
	/// Any running tween is stopped first so an old colour change cannot overwrite the new one;
	/// iTween passes each interpolated colour to a method named ColorChange over 0.2 s.
	/// </summary>
	void TweenColor(ColorBlock obj, Color startCol, Color endCol, bool doShake = false){
		iTween.Stop(obj.gameObject);
		iTween.ValueTo(obj.gameObject,
				iTween.Hash("from", startCol, "to", endCol, "time", 0.2f, "onupdate", "ColorChange", "easetype", iTween.EaseType.easeOutBack));
		
		if(doShake){
			iTween.ShakeScale(obj.gameObject, iTween.Hash("amount", shakeAnimation, "time", 0.2f));
		} else {
			obj.transform.localScale = Vector3.one;
		}
	}
}
