using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class ServerTests
{
	static readonly string Server = StartServer ();

	static int FreePort ()
	{
		// Port 0 makes the system pick a free port, and stopping the probe releases it for the
		// next user.
		var probe = new TcpListener (IPAddress.Loopback, 0);
		probe.Start ();
		int port = ((IPEndPoint) probe.LocalEndpoint).Port;
		probe.Stop ();
		return port;
	}

	/// <summary>
	/// The server stand-in on a free port, serving stage 1's first level (one tap at 3,3).
	/// </summary>
	static string StartServer ()
	{
		// A unique temp folder keeps this level copy apart from other runs.
		string levels = Path.Combine (Path.GetTempPath (), "levels-" + Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (levels);
		File.Copy (AppContext.BaseDirectory + "Assets/Resources/Levels/Stage_1/Level_1.txt", levels + "/Level_1.txt");
		int port = FreePort ();
		StudioServer.Start (port, levels);
		return "http://127.0.0.1:" + port;
	}

	static string Menu (bool server, params string[] commands)
	{
		// With server false, the port just freed has no listener, so every request fails.
		WWW.host = server ? Server : "http://127.0.0.1:" + FreePort ();
		// Three seconds let the intro give way to the main menu before any click.
		Scene.Start ("wait 3");
		return Scene.Run (commands);
	}

	[Fact]
	public void LoginChecksItsFieldsAndTheServersAnswer ()
	{
		// A unique name per run keeps earlier registrations on the server from clashing with this
		// one.
		string name = "ann" + Guid.NewGuid ().ToString ("N");
		// The first click opens the login screen, the second tries with both fields empty and the
		// third with only a username.
		string empty = Menu (true, "click login", "wait 1", "click login", "type username " + name, "click login");
		Assert.Contains ("[alert] enter a username\n[alert] enter a password\n", empty);
		// The field checks stop the login before any request is made.
		Assert.DoesNotContain ("logging in", empty);
		Assert.Contains ("[alert] invalid details", Scene.Run ("type password pw", "click login", "wait 1"));

		// Registers the name so the next login attempt can succeed.
		Scene.Run ("click back", "wait 1", "click register", "wait 1", "type username " + name, "type password pw", "type confirm pw", "click register", "wait 1");
		string welcome = Scene.Run ("click login", "wait 1", "type username " + name, "type password pw", "click login", "wait 1", "look");
		Assert.Contains ("alert: welcome back " + name, welcome);
		Assert.Contains ("screen MainMenuScreen_Standalone", welcome);
		Assert.Equal (name, LoginManager.instance.Username);
		Assert.False (string.IsNullOrEmpty (LoginManager.instance.ID));

		Assert.Contains ("[alert] error connecting to the login server", Menu (false, "click login", "wait 1", "type username ann", "type password pw", "click login", "wait 1"));
	}

	[Fact]
	public void RegistrationChecksItsFieldsAndRefusesATakenName ()
	{
		string name = "bob" + Guid.NewGuid ().ToString ("N");
		// The confirm field "px" differs from "pw", which triggers the mismatch alert.
		string checks = Menu (true, "click register", "wait 1", "click register", "type username " + name, "click register", "type password pw", "type confirm px", "click register");
		Assert.Contains ("[alert] enter a username\n[alert] enter a password\n[alert] passwords don't match\n", checks);

		Assert.Contains ("[alert] welcome " + name, Scene.Run ("type confirm pw", "click register", "wait 1"));
		// Registering the same name a second time is refused.
		Assert.Contains ("[alert] already exists", Scene.Run ("click register", "wait 1", "type username " + name, "type password pw", "type confirm pw", "click register", "wait 1"));

		Assert.Contains ("[alert] error connecting to the login server", Menu (false, "click register", "wait 1", "type username bob", "type password pw", "type confirm pw", "click register", "wait 1"));
	}

	[Fact]
	public void AChallengeLevelIsDownloadedAndPlayedOrItsLossIsShown ()
	{
		string shown = Menu (true, "click challenge", "wait 2.5", "look");
		Assert.Contains ("[alert] downloading a level", shown);
		Assert.Contains ("[goal] goal - 1 flip", shown);
		// No popup alert shows on success, unlike the failing case below.
		Assert.DoesNotContain ("alert: ", shown);
		string won = Scene.Run ("tap 3,3", "wait 2.5");
		Assert.Contains ("[taps] 1 flip", won);
		Assert.Contains ("WARNING: NEED TO INCLUDE TAPS IN SCORE!", won);
		// A won challenge level neither moves on to the next level nor saves a score for stage 1.
		Assert.DoesNotContain ("stage 1 - level 2", won);
		Assert.Equal (0, UnlockManager.GetLevelScore (1, 1));

		// Without a server the download fails, and the game falls back to stage selection.
		string failed = Menu (false, "click challenge", "wait 1.5", "look");
		Assert.Contains ("alert: cant load level", failed);
		Assert.Contains ("screen StageSelectionScreen", failed);
	}
}
