/*
 * Options screen that shows the music, sound, resolution and fullscreen settings and changes them.
 * Music and sound flags live in PlayerPrefs as 1 or 0 and default to on, while resolution and
 * fullscreen come from Screen. Each toggle or cycle writes the new value and then refreshes its
 * label.
 */
using UnityEngine;
using System.Collections;

public class OptionScreen : MonoBehaviour 
{
	public tk2dTextMesh music;
	public tk2dTextMesh sound;
	public tk2dTextMesh resolution;
	public tk2dTextMesh fullScreen;

	void OnEnable ()
	{
		// Each label is optional, so a layout can leave any of them out.
		if (music != null)
		    RefreshMusic ();
		if (resolution != null)
		    RefreshResolution (Screen.width, Screen.height);
		if (sound != null)
			RefreshSound ();
		if (fullScreen != null)
			RefreshFullscreen (Screen.fullScreen);
	}
	
	void RefreshMusic ()
	{
		// Also pushes the stored flag to UIManager, so opening this screen syncs the music with
		// the setting.
		UIManager.instance.SetMusic (PlayerPrefs.GetInt ("musicEnabled", 1) == 1);
		music.text = string.Format ("music\n{0}", PlayerPrefs.GetInt ("musicEnabled", 1) == 1 ? "on" : "off");
		music.Commit ();
	}

	void RefreshSound ()
	{
		sound.text = string.Format ("sound\n{0}", PlayerPrefs.GetInt ("soundEnabled", 1) == 1 ? "on" : "off");
		sound.Commit ();
	}
	
	void RefreshResolution (int width, int height)
	{
		resolution.text = string.Format ("resolution\n{0} x {1}", width, height);
		resolution.Commit ();
	}

	void RefreshFullscreen (bool isFullScreen)
	{
		fullScreen.text = string.Format ("fullscreen\n{0}", isFullScreen ? "on" : "off");
		fullScreen.Commit ();
	}
	
	public void ToggleMusic ()
	{
		bool enabled = PlayerPrefs.GetInt ("musicEnabled", 1) == 1;
		PlayerPrefs.SetInt ("musicEnabled", enabled ? 0 : 1);
		
		RefreshMusic ();
	}

	public void ToggleSound ()
	{
		bool enabled = PlayerPrefs.GetInt ("soundEnabled", 1) == 1;
		PlayerPrefs.SetInt ("soundEnabled", enabled ? 0 : 1);

		RefreshSound ();
	}
	
	public void CycleResolution ()
	{
		Resolution[] res = Screen.resolutions;
		
		int index = 0;
		
		for (int i=0; i < res.Length; i++)
		{
			Debug.Log ("w: " + res[i].width + " h: " + res[i].height);
			// Takes the first listed resolution wider than the current width; with widths 800,
			// 1024 and 1280 and a current width of 1280, none is wider and index stays 0, wrapping
			// to 800.
			if (res[i].width > Screen.width)
			{
				index = i;
				break;
			}
		}
		
		Debug.Log ("selected w: " + res[index].width + " h: " + res[index].height);
		
		Screen.SetResolution(res[index].width, res[index].height, Screen.fullScreen);
		
		StartCoroutine (WaitForResChange());
	}
	
	IEnumerator WaitForResChange ()
	{
		// SetResolution does not update Screen at once, so the labels are read after a short wait.
		yield return new WaitForSeconds(0.3f);
		RefreshResolution(Screen.width, Screen.height);
		RefreshFullscreen (Screen.fullScreen);
	}
	
	public void ToggleFullScreen()
	{
		Screen.SetResolution(Screen.width, Screen.height, !Screen.fullScreen);
		StartCoroutine (WaitForResChange());
	}
}
