/*
 * Central screen and music controller. ShowScreen transitions out every active entry in screens,
 * tells OuyaInputController about the new screen, and transitions it in after the outgoing delay.
 * SwitchMusic fades between the menu and game clips. Music fades share the musicFade counter, so
 * only the most recent fade keeps changing the volume. The remaining methods are navigation
 * helpers that clear the level or tutorials before switching, plus quit and purchase handling.
 */
using UnityEngine;
using System.Collections;

public class UIManager : MonoSingleton<UIManager> 
{
	public enum ScreenType
	{
		LoginScreen,
		RegisterScreen,
		MainMenuScreen_Standalone,
		StageSelectionScreen,
		LevelSelectionScreen,
		Intro,
		Tutorial,
		ThankYou,
		Credits,
		Options_Standalone,
		Options_Mobile,
		MainMenuScreen_Mobile,
		Quit,
		ChaserGameOver,
		None,
		TutorialOUYA,
		Game,
		GameOUYA,
		CreateGame,
		IntroOUYA,
	}
	
	public UIScreen[] screens;
	public UIScreen currentUIScreen;

	public AudioSource musicSource;
	public AudioClip menuClip;
	public AudioClip gameClip;

	public bool isMusicEnabled;

	// Each fade takes the next number, and one that is no longer the newest stops.
	int musicFade;
	
	/// <summary>
	/// Runs as a coroutine: the store starts first, the intro shows, and the main menu follows 2
	/// seconds later.
	/// </summary>
	IEnumerator Start ()
	{
		StoreManager.Instance.Start ();
		isMusicEnabled = PlayerPrefs.GetInt ("musicEnabled", 1) == 1;
		ShowScreen (UIManager.ScreenType.Intro);
		yield return new WaitForSeconds (2f);
		ShowMainMenu ();
	}
	
	public void ShowScreen (ScreenType screenType)
	{
		// show a particular screen and hide the others
		UIScreen showScreen = null;
		float delay = 0f;
		
		foreach (UIScreen screen in screens)
		{
			// The delay ends up as the TransitionTime of the last active screen in array order.
			if (screen.gameObject.activeSelf)
			{
				delay = screen.TransitionTime;
				screen.TransitionOut ();
			}
			
			if (screen.screenType == screenType)
				showScreen = screen;
		}
		
		// With no matching screen, the active ones still transition out and currentUIScreen keeps
		// its old value.
		if (showScreen != null)
		{
			currentUIScreen = showScreen;
			SwitchMusic (screenType);
			OuyaInputController.instance.SetCurrentScreen(currentUIScreen.gameObject);
			StartCoroutine (TransitionScreenIn (delay, showScreen));
		}
	}

	public void SetMusic (bool active)
	{
		// Repeated calls with the current state do nothing, so no fade is started.
		if (active != isMusicEnabled)
		{
			isMusicEnabled = active;

			// A clip swapped while the music was off left the source stopped.
			if (isMusicEnabled && !musicSource.isPlaying)
				musicSource.Play ();
			StartCoroutine (FadeMusic(isMusicEnabled));
		}
	}

	public void SwitchMusic (ScreenType type)
	{
		// With music off, only the clip is swapped, with no fade and no Play, so SetMusic later
		// plays the right track.
		if (!isMusicEnabled)
		{
			switch (type)
			{
			case ScreenType.Game:
				Debug.Log("Game");
				musicSource.clip = gameClip;
				break;
			case ScreenType.GameOUYA:
				Debug.Log("Game");
				musicSource.clip = gameClip;
				break;
			default:
				musicSource.clip = menuClip;
				break;
			}
			return;
		}

		switch (type)
		{
		case ScreenType.Game:
			Debug.Log("Game");
			StartCoroutine (SwitchMusic(gameClip));
			break;
		case ScreenType.GameOUYA:
			Debug.Log("Game");
			StartCoroutine (SwitchMusic(gameClip));
			break;
		default:
			StartCoroutine (SwitchMusic(menuClip));
			break;
		}
	}

	IEnumerator SwitchMusic (AudioClip toClip)
	{
		// The same clip means no fade. Otherwise the clip is swapped only after the fade-out
		// coroutine ends, which may be early if a newer fade cuts it off.
		if (musicSource.clip != toClip)
		{
			yield return (StartCoroutine(FadeMusic (false)));
			musicSource.clip = toClip;
			musicSource.Play ();
			// Fades toward isMusicEnabled as it stands now, so music turned off meanwhile stays
			// silent.
			yield return (StartCoroutine(FadeMusic (isMusicEnabled)));
		}

		yield return 0;
	}

	/// <summary>
	/// Volume moves 0.05 every 0.1 s, so a full fade takes about 2 seconds (20 steps). A newer
	/// fade ends this one, so opposing fades never run together.
	/// </summary>
	IEnumerator FadeMusic (bool active)
	{
		// The check runs before each wait, so a cut-off fade leaves the volume where it stopped.
		int fade = ++musicFade;
		if (active)
		{
			while (musicSource.volume < 1 && fade == musicFade)
			{
				yield return new WaitForSeconds(0.1f);
				musicSource.volume += 0.05f;
			}
		}
		else
		{
			while (musicSource.volume > 0 && fade == musicFade)
			{
				yield return new WaitForSeconds(0.1f);
				musicSource.volume -= 0.05f;
			}
		}
		yield return 0;
	}
	
	IEnumerator TransitionScreenIn (float delay, UIScreen screen)
	{
		// delay is 0 when no screen was active, so the new screen comes in on the next frame.
		yield return new WaitForSeconds (delay);
		screen.TransitionIn ();
	}
	
	public void ShowLevelSelect ()
	{
		TutorialManager.instance.HideTutorials ();
		LevelGenerator.instance.DestroyLevel ();
		
		ShowScreen (UIManager.ScreenType.LevelSelectionScreen);
	}

	public void ShowStageSelect ()
	{
		TutorialManager.instance.HideTutorials ();
		LevelGenerator.instance.DestroyLevel ();

		// The tutorial screen takes the place of stage selection until the HasSeenTutorial pref is
		// 1; ForceShowStageSelect skips this check.
		if (PlayerPrefs.GetInt ("HasSeenTutorial", 0) != 1)
		{
			ShowScreen (UIManager.ScreenType.Tutorial);
		}
		else
		{
			ForceShowStageSelect();
		}
	}

	public void ForceShowStageSelect ()
	{
		ShowScreen (UIManager.ScreenType.StageSelectionScreen);
	}

	public void ShowMainMenu ()
	{
		LevelGenerator.instance.DestroyLevel ();
		ShowScreen (UIManager.ScreenType.MainMenuScreen_Standalone);
	}

	public void ShowCredits ()
	{
		ShowScreen (UIManager.ScreenType.Credits);
	}

	public void ShowOptions ()
	{
		ShowScreen (UIManager.ScreenType.Options_Standalone);
	}

	
	public void OnQuitPressed ()
	{
		StoreManager.Instance.Shutdown ();
		Application.Quit ();
		
	}
	
	void PurchaseGame ()
	{
		Application.OpenURL ("http://www.studio.example/BuyFlipper");
	}
	
	void PurchaseGameDelegate(bool successful, string error)
	{
		if (successful)
		{
			// alert the user
			AlertManager.instance.ShowAlert("thank you for buying Flipper!", string.Empty, true);
			GA.API.Business.NewEvent ("Purchase", "GBP", 2);

			UIManager.instance.ShowMainMenu ();
			// After a success, asks the store again so the paid flag is recorded.
			StoreManager.Instance.CheckPurchase ();
		}
		else 
		{
			// "CANCELLED" marks a purchase the user abandoned, which is logged without an alert.
			if (error != "CANCELLED")
			{
				AlertManager.instance.ShowAlert("something went wrong\n" + error, string.Empty, true);
				GA.API.Design.NewEvent ("Purcahse_Error");
			}
			else
			{
				GA.API.Design.NewEvent ("Cancelled_Purchase");
			}
		}
	}
}
