using UnityEngine;

/// <summary>
/// Shows one alert at a time, a message with an optional title, on the alert panel.
/// </summary>
public class AlertManager : MonoSingleton<AlertManager>
{
	public GameObject panel;
	public tk2dTextMesh text;
	// Its tk2dUIItem sends HideAlert.
	public GameObject closeButton;

	public void ShowAlert (string message, string title, bool closable)
	{
		text.text = title == string.Empty ? message : title + "\n" + message;
		text.Commit ();
		closeButton.SetActive (closable);
		panel.SetActive (true);
	}

	public void HideAlert ()
	{
		panel.SetActive (false);
	}
}
