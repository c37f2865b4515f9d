using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static, as the engine is: one scene at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Starts the game as Program.Main does, on a copy of the shipped Assets and a new PlayerPrefs
/// file, and drives it with the start's typed commands.
/// </summary>
public static class Scene
{
	public static string DataPath;

	public static string Start (params string[] commands)
	{
		DataPath = Path.Combine (Path.GetTempPath (), "game-" + Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (DataPath);
		foreach (string file in Directory.GetFiles (AppContext.BaseDirectory + "Assets", "*", SearchOption.AllDirectories))
		{
			string copy = DataPath + file.Substring (AppContext.BaseDirectory.Length + "Assets".Length);
			Directory.CreateDirectory (Path.GetDirectoryName (copy));
			File.Copy (file, copy);
		}
		EngineHost.Reset (DataPath, DataPath + "/prefs.txt");
		GameScene.Build ();
		return Run (commands);
	}

	/// <summary>
	/// Runs the commands and returns what the game printed meanwhile.
	/// </summary>
	public static string Run (params string[] commands)
	{
		var output = new StringWriter ();
		TextWriter console = Console.Out;
		Console.SetOut (output);
		try
		{
			foreach (string command in commands) Program.Command (command);
		}
		finally
		{
			Console.SetOut (console);
		}
		return output.ToString ();
	}
}
