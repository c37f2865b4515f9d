// The start: runs the game's scene on commands read from standard input, one a line, each frame
// 1/30 s of game time. Type "help" for the commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main ()
	{
		// PlayerPrefs live in a file beside the program, so progress carries over between runs;
		// everything else starts fresh.
		EngineHost.Reset (Application.dataPath, AppContext.BaseDirectory + "PlayerPrefs.txt");
		GameScene.Build ();
		string line;
		// The loop stops on quit, set by the quit command or by Application.Quit, or at the end of
		// input.
		while (!EngineHost.quit && (line = Console.ReadLine ()) != null)
			Command (line.Trim ());
	}

	static void Frames (int count)
	{
		// Stops early once quit is set, so the remaining frames of a wait do not run.
		for (int i = 0; i < count && !EngineHost.quit; i++) EngineHost.Step ();
	}

	/// <summary>
	/// The active object of that name holding a T, one of the current screen's first.
	/// </summary>
	static T Find<T> (string name) where T : Component
	{
		// Only active objects are candidates. Those under the current screen come first, and
		// because OrderBy is stable, the rest keep scene order. For example, when several shown
		// screens each have a back button, the current screen's button is returned.
		UIScreen current = UIManager.instance.currentUIScreen;
		var onScreen = current == null ? new Transform[0] : current.GetComponentsInChildren<Transform> (true);
		return EngineHost.ActiveObjects.Where (g => g.name == name && g.GetComponent<T> () != null)
			.OrderBy (g => onScreen.Contains (g.transform) ? 0 : 1)
			.Select (g => g.GetComponent<T> ()).FirstOrDefault ();
	}

	public static void Command (string line)
	{
		// Splits into at most two parts, so the argument keeps its spaces: "type username my name"
		// sets the username field to "my name".
		string[] words = line.Split (' ', 2);
		string arg = words.Length > 1 ? words [1] : string.Empty;
		switch (words [0])
		{
		case "wait":
			// Converts seconds to frames at 30 a second, rounded: "wait 0.5" runs 15 frames and
			// "wait 0.01" runs none.
			Frames ((int) Math.Round (double.Parse (arg, CultureInfo.InvariantCulture) * 30));
			break;
		case "click":
			tk2dUIItem item = Find<tk2dUIItem> (arg);
			if (item == null) { Debug.Log ("no button " + arg + " is shown"); break; }
			// One frame after the click lets Update and the coroutines react to it.
			item.SimulateClick ();
			Frames (1);
			break;
		case "type":
			string[] parts = arg.Split (' ', 2);
			tk2dUITextInput input = Find<tk2dUITextInput> (parts [0]);
			if (input == null) { Debug.Log ("no field " + parts [0] + " is shown"); break; }
			// Sets the text without running a frame; leaving the text out gives an empty field.
			input.Text = parts.Length > 1 ? parts [1] : string.Empty;
			break;
		case "tap":
			ColorBlock block = Find<ColorBlock> (arg);
			if (block == null) { Debug.Log ("no block " + arg); break; }
			Input.mousePosition = block.transform.position;
			Input.SetHeld (KeyCode.Mouse0, true);
			Frames (1);
			Input.SetHeld (KeyCode.Mouse0, false);
			Frames (1);
			break;
		case "key":
			string[] key = arg.Split (' ');
			// Key names are read without regard to case. Any word but "down" releases the key, and
			// a held key stays held after the frame until it is released.
			Input.SetHeld (Enum.Parse<KeyCode> (key [0], true), key.Length > 1 && key [1] == "down");
			Frames (1);
			break;
		case "pad":
			// Left and right move Horizontal; anything else, O included, picks Vertical, and an
			// unrecognised word pushes it up. The input lasts one frame, is then cleared, and
			// three more frames run.
			string axis = arg == "left" || arg == "right" ? "Horizontal" : "Vertical";
			if (arg == "O") Input.SetHeld ("O", true);
			else Input.SetAxis (axis, arg == "left" || arg == "down" ? -1 : 1);
			Frames (1);
			Input.SetHeld ("O", false);
			Input.SetAxis (axis, 0);
			Frames (3);
			break;
		case "look":
			Look ();
			break;
		case "quit":
			EngineHost.quit = true;
			break;
		case "":
			break;
		default:
			Debug.Log ("commands: wait S | click NAME | type NAME TEXT | tap X,Y | key Mouse0|Mouse1|Mouse2 down|up | pad left|right|up|down|O | look | quit");
			break;
		}
	}

	/// <summary>
	/// Prints the shown screens and their buttons (">" the highlighted one), the alert, the tutorial,
	/// the music and the grid, top row first, as palette indices (R repeater, E extender, * between colours).
	/// </summary>
	static void Look ()
	{
		// Only screens whose own active flag is on are listed.
		foreach (UIScreen screen in UIManager.instance.screens.Where (s => s.gameObject.activeSelf))
		{
			var buttons = screen.GetComponentsInChildren<tk2dUIUpDownHoverButton> (false).Select (b => {
				GameObject locked = b.transform.children.Select (c => c.gameObject).FirstOrDefault (c => c.name == "locked");
				var stars = b.GetComponentsInChildren<tk2dSprite> (false).Where (s => s.name == "star").ToList ();
				// A star counts as lit when its alpha is 1; locked is looked up among the button's
				// direct children.
				return (b.hoverOverStateGO.activeSelf ? ">" : "") + b.name + (locked != null && locked.activeSelf ? " (locked)" : "")
					+ (stars.Count > 0 ? " (" + stars.Count (s => s.color.a == 1) + " stars)" : "");
			});
			Debug.Log ("screen " + screen.screenType + ": " + string.Join (", ", buttons));
		}
		AlertManager alert = AlertManager.instance;
		if (alert.panel.activeSelf) Debug.Log ("alert: " + alert.text.text.Replace ("\n", " "));
		foreach (GameObject tutorial in TutorialManager.instance.Tutorials.Where (t => t.activeSelf)) Debug.Log ("shown: " + tutorial.name);
		AudioSource music = UIManager.instance.musicSource;
		Debug.Log (string.Format (CultureInfo.InvariantCulture, "music: {0} at volume {1:0.00}{2}", music.clip == null ? "none" : music.clip.name, music.volume, music.isPlaying ? "" : ", stopped"));
		LevelGenerator generator = LevelGenerator.instance;
		// There is no grid to print until the generator has built PlayerLevel.
		if (generator.PlayerLevel == null) return;
		Debug.Log ("grid:");
		// The outline columns are printed beside the grid only when block 0,0 shows an outline in
		// a palette colour.
		bool outlines = generator.PlayerLevel [0, 0].outline.gameObject.activeSelf && Array.IndexOf (generator.Colors, generator.PlayerLevel [0, 0].outline.color) >= 0;
		for (int y = generator.height - 1; y >= 0; y--)
		{
			var row = Enumerable.Range (0, generator.width).Select (x => generator.PlayerLevel [x, y]);
			Debug.Log (string.Concat (row.Select (b => Cell (generator, b.sprite.color))) + (outlines ? "   " + string.Concat (row.Select (b => Cell (generator, b.outline.color))) : ""));
		}
	}

	static string Cell (LevelGenerator generator, Color color)
	{
		// Uses exact Color equality, so a colour caught mid-tween matches neither list and prints
		// as *.
		int index = Array.IndexOf (generator.Colors, color);
		if (index >= 0) return index.ToString ();
		return color.Equals (generator.SpecialBlockColors [0]) ? "R" : color.Equals (generator.SpecialBlockColors [1]) ? "E" : "*";
	}
}
