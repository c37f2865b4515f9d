/*
 * Boots fresh scenes and drives them with clicks, gamepad presses and waits, checking the printed
 * screens, music volume, option values, store calls and the credits branch animation. Each
 * Scene.Start begins again on new prefs. Later Scene.Run calls continue in the same scene, so each
 * step depends on the screen reached before it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// What "look" prints for the main menu, with its buttons in order.
	/// </summary>
	const string MainMenu = "screen MainMenuScreen_Standalone: play, create, chaser, challenge, login, register, options, credits, quit\n";

	[Fact]
	public void BootShowsTheIntroThenTheMainMenuAsTheMenuMusicFadesIn ()
	{
		// After one second the intro still shows and the music is only part way faded in.
		Assert.Contains ("screen Intro: \nmusic: menu music at volume", Scene.Start ("wait 1", "look"));
		Assert.InRange (UIManager.instance.musicSource.volume, 0.3f, 0.7f);
		// After 1.6 seconds more the main menu is up and the music is at full volume.
		Assert.Contains (MainMenu + "music: menu music at volume 1.00", Scene.Run ("wait 1.6", "look"));
		Assert.DoesNotContain (EngineHost.ActiveObjects, g => g.name == "purchase");

		// Pressing O during the intro reaches the main menu in well under the usual time.
		Assert.Contains (MainMenu, Scene.Start ("wait 0.2", "pad O", "wait 0.6", "look"));
	}

	[Fact]
	public void MenusLeadToTheirScreensAndQuitShutsTheStoreDown ()
	{
		Assert.Contains ("screen Tutorial: dont show, continue, back", Scene.Start ("wait 3", "click play", "wait 1", "look"));
		// On new prefs only stage 1 is open, and it has no stars yet.
		Assert.Contains ("screen StageSelectionScreen: stage 1 (0 stars), stage 2 (locked), back", Scene.Run ("click dont show", "click continue", "wait 1", "look"));
		// After "dont show", play goes straight to stage selection and skips the tutorial.
		Assert.Contains ("screen StageSelectionScreen", Scene.Run ("click back", "wait 1", "click play", "wait 1", "look"));
		Assert.Contains ("screen Options_Standalone: music, sound, resolution, fullscreen, back", Scene.Run ("click back", "wait 1", "click options", "wait 1", "look"));
		Assert.Contains ("screen Credits: back, website", Scene.Run ("click back", "wait 1", "click credits", "wait 1", "look"));
		Assert.Contains (MainMenu, Scene.Run ("click back", "wait 1", "look"));

		// Quit shuts the store down before the game quits.
		Assert.EndsWith ("store: shut down\nquit\n", Scene.Run ("click quit"));
		Assert.True (EngineHost.quit);
	}

	[Fact]
	public void TheGamepadMovesTheHighlightAndALockedStageIgnoresThePress ()
	{
		// Down, down, up leaves the highlight, marked by ">", on create.
		Scene.Start ("wait 3", "pad down", "pad down", "pad up");
		Assert.Contains ("play, >create, chaser", Scene.Run ("look"));
		// Up returns to play, and O presses it.
		Scene.Run ("pad up", "pad O", "wait 1", "click dont show", "click continue", "wait 1");

		// O on the locked stage 2 changes nothing, so the screen stays on stage selection.
		Assert.Contains ("stage 1 (0 stars), >stage 2, back", Scene.Run ("pad right", "pad O", "wait 1", "look"));
		Assert.Contains (">stage 1 (0 stars), stage 2 (locked), back", Scene.Run ("pad left", "look"));
		// O on stage 1 opens its level selection, where level 2 is still locked.
		Assert.Contains ("screen LevelSelectionScreen: level 1 (0 stars), level 2 (locked)", Scene.Run ("pad O", "wait 1", "look"));
	}

	[Fact]
	public void OptionsFadeTheMusicAndStepTheResolution ()
	{
		string options = Scene.Start ("wait 4.5", "click options", "wait 1");
		Assert.Contains ("[music] music on\n[resolution] resolution 1280 x 720\n[sound] sound on\n[fullscreen] fullscreen off", options);

		// The music toggle fades the volume over about two seconds.
		Assert.Contains ("[music] music off", Scene.Run ("click music", "wait 2.2"));
		Assert.True (UIManager.instance.musicSource.volume <= 0);
		Assert.Contains ("[music] music on", Scene.Run ("click music", "wait 2.2"));
		Assert.True (UIManager.instance.musicSource.volume >= 1);
		// Switching off and back on within half a second still ends at full volume.
		Assert.Contains ("music: menu music at volume 1.00\n", Scene.Run ("click music", "wait 0.5", "click music", "wait 2.2", "look"));

		// Leaves the music off and visits the chaser screen, then checks that turning music on
		// later restores full volume.
		Scene.Run ("click music", "wait 2.2", "click back", "wait 1", "click chaser", "wait 1", "click back", "wait 1", "click options", "wait 1");
		Assert.Contains ("music: menu music at volume 1.00\n", Scene.Run ("click music", "wait 2.2", "look"));

		Assert.Contains ("[sound] sound off", Scene.Run ("click sound"));
		// The resolution steps from 1280 x 720 to 1920 x 1080, then to 1024 x 768, and
		// Screen.width follows.
		Assert.Contains ("resolution 1920 x 1080", Scene.Run ("click resolution", "wait 0.5"));
		Assert.Contains ("resolution 1024 x 768", Scene.Run ("click resolution", "wait 0.5"));
		Assert.Contains ("[fullscreen] fullscreen on", Scene.Run ("click fullscreen", "wait 0.5"));
		Assert.Equal (1024, Screen.width);
	}

	[Fact]
	public void TheStoreIsAskedAtBootAndOnlyAPaidAnswerIsSaved ()
	{
		Assert.Contains ("store: asked whether the game is paid for", Scene.Start ("wait 0.1"));
		// An unpaid answer leaves GamePaid empty.
		Assert.Equal (string.Empty, PlayerPrefs.GetString ("GamePaid"));

		((PlatformStore) StoreManager.Instance.CurrentStore).paid = true;
		// Once the store says paid, asking again saves a non-empty GamePaid.
		StoreManager.Instance.CheckPurchase ();
		Assert.NotEqual (string.Empty, PlayerPrefs.GetString ("GamePaid"));
	}

	[Fact]
	public void TheCreditsBranchGrowsUpAndSplitsIntoTwoTurnedBranches ()
	{
		Scene.Start ("wait 3", "click credits", "wait 0.6");
		// The first branch starts at x 640 and, after 0.6 seconds, has grown only a little way up.
		GrowBranch branch = EngineHost.ActiveObjects.Select (g => g.GetComponent<GrowBranch> ()).First (b => b != null);
		Assert.Equal (640, branch.transform.position.x);
		Assert.InRange (branch.transform.position.y, 1, 30);

		Scene.Run ("wait 9");
		var branches = EngineHost.ActiveObjects.Select (g => g.GetComponent<GrowBranch> ()).Where (b => b != null).ToList ();
		// After nine more seconds it has split, with one branch leaning up-left and one up-right;
		// components beyond 0.7 mean roughly 45 degrees.
		Assert.True (branches.Count >= 3);
		Assert.Contains (branches, b => b.transform.up.x < -0.7f && b.transform.up.y > 0.7f);
		Assert.Contains (branches, b => b.transform.up.x > 0.7f && b.transform.up.y > 0.7f);
	}
}
