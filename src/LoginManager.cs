/*
 * Reads the login or registration fields, checks them locally, then posts the username and
 * password as a form to the server and routes the player by the JSON reply. Register also requires
 * the two password fields to match. A successful reply fills Username and ID and moves to the
 * standalone main menu; any other reply returns to the screen the request came from, with an
 * alert. Each request shows a progress alert that is hidden once the response arrives, before the
 * reply is parsed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class LoginManager : MonoSingleton <LoginManager>
{
	public string Username;
	public string ID;
	public bool isLoggedIn;

	public tk2dUITextInput loginUsername;
	public tk2dUITextInput loginPassword;

	public tk2dUITextInput registerUsername;
	public tk2dUITextInput registerPassword;
	public tk2dUITextInput registerPasswordConfirm;
	
	public void Login ()
	{
		// get UI components
		string _username = loginUsername.Text;
		string _password = loginPassword.Text;
		
		// Username is checked before password, and each failure returns after one alert, so no
		// request is sent with an empty field.
		if (_username == string.Empty)
		{
			AlertManager.instance.ShowAlert ("enter a username", string.Empty, true);
			return;
		}
		
		if (_password == string.Empty)
		{
			AlertManager.instance.ShowAlert ("enter a password", string.Empty, true);
			return;
		}
		
		// set username
		if (_username != string.Empty && _password != string.Empty)
		{
			StartCoroutine(doLogin (_username, _password));
		}
	}
	
	IEnumerator doLogin (string _username, string _password)
	{
		// The alert stays up for the whole request, since the coroutine resumes only after the WWW
		// completes.
		AlertManager.instance.ShowAlert ("logging in", string.Empty, true);

		// check login
		WWWForm form = new WWWForm();
		
		form.AddField ("username", _username);
		form.AddField ("password", _password);
		
		Debug.Log(_username);
		
		// Sent as a POST, since a WWW built with a WWWForm posts its fields.
		WWW w = new WWW ("https://www.studio.example/api/levels/login", form);

		yield return w;

		AlertManager.instance.HideAlert ();
		
		// Only message "DONE" counts as success. Any other message means the details were
		// rejected. A reply with no "message" key, or an empty one that parses to null, is reported
		// as a connection error.
		JSONObject dataPacket = JSONObject.Parse(w.text);
		
		if (dataPacket != null && dataPacket.ContainsKey ("message"))
		{
			// handle message
			if (dataPacket["message"].Str == "DONE") 
			{
				// Takes "username" and "id" from the reply rather than the typed name.
				Username = dataPacket["username"].Str;
				ID = dataPacket["id"].Str;

				UIManager.instance.ShowScreen (UIManager.ScreenType.MainMenuScreen_Standalone);
				AlertManager.instance.ShowAlert ("welcome back " + Username, string.Empty, true);
			}
			else 
			{
				UIManager.instance.ShowScreen (UIManager.ScreenType.LoginScreen);
				AlertManager.instance.ShowAlert ("invalid details", string.Empty, true);
			}
		}
		else
		{
			UIManager.instance.ShowScreen (UIManager.ScreenType.LoginScreen);
			AlertManager.instance.ShowAlert ("error connecting to the login server", string.Empty, true);
		}
	}
	
	public void Register ()
	{		
		string _username = registerUsername.Text;
		string _password = registerPassword.Text;
		string _passwordConfirm = registerPasswordConfirm.Text;
		
		// Validation order is username, then password, then the match of both password fields;
		// each failure shows an alert and sends nothing.
		if (_username == string.Empty)
		{
			AlertManager.instance.ShowAlert ("enter a username", string.Empty, true);
			return;
		}
		
		if (_password == string.Empty)
		{
			AlertManager.instance.ShowAlert ("enter a password", string.Empty, true);
			return;
		}
		
		// An empty confirmation field fails this comparison against a non-empty password, so it
		// needs no check of its own.
		if (_password == _passwordConfirm)
		{
			// create a new user
			StartCoroutine(doRegister (_username, _password));
		}
		else
		{
			AlertManager.instance.ShowAlert ("passwords don't match", string.Empty, true);
		}
	}
	
	IEnumerator doRegister (string _username, string _password)
	{
		AlertManager.instance.ShowAlert ("registering", string.Empty, true);

		WWWForm form = new WWWForm();
		
		form.AddField ("username", _username);
		form.AddField ("password", _password);
		
		Debug.Log(_username);
		
		WWW w = new WWW ("https://www.studio.example/api/levels/add_user", form);

		yield return w;
		
		AlertManager.instance.HideAlert ();
		
		JSONObject dataPacket = JSONObject.Parse(w.text);
		
		// Any message other than "DONE" is reported as a taken username, whatever the server's
		// reason.
		if (dataPacket != null && dataPacket.ContainsKey ("message"))
		{
			// handle logic for message
			if (dataPacket["message"].Str == "DONE") 
			{
				Username = dataPacket["username"].Str;
				ID = dataPacket["id"].Str;

				AlertManager.instance.ShowAlert ("welcome " + Username, string.Empty, true);
				UIManager.instance.ShowScreen (UIManager.ScreenType.MainMenuScreen_Standalone);
			}
			else 
			{
				// user already exists
				// show message
				UIManager.instance.ShowScreen (UIManager.ScreenType.RegisterScreen);
				AlertManager.instance.ShowAlert ("already exists", string.Empty, true);
			}
		}
		else
		{
			UIManager.instance.ShowScreen (UIManager.ScreenType.RegisterScreen);
			AlertManager.instance.ShowAlert ("error connecting to the login server", string.Empty, true);
		}
	}
	
	void ShowRegistrationScreen ()
	{
		UIManager.instance.ShowScreen (UIManager.ScreenType.RegisterScreen);
	}
	
	void ShowLoginScreen ()
	{
		UIManager.instance.ShowScreen (UIManager.ScreenType.LoginScreen);
	}
}
