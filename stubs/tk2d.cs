// Replacement for the 2D Toolkit UI and sprite classes that the scripts use, written from their
// callers. Nothing is drawn: a text mesh prints its text on Commit, and that is the display.
using System;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	string shown;

	public void Commit ()
	{
		if (text == shown) return;
		shown = text;
		Debug.Log ("[" + name + "] " + text.Replace ("\n", " "));
	}
}

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class tk2dSlicedSprite : tk2dSprite
{
}

/// <summary>
/// A clickable item: a click fires OnClick and sends SendMessageOnClickMethodName to
/// sendMessageTarget.
/// </summary>
public class tk2dUIItem : MonoBehaviour
{
	public event Action OnClick;
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = string.Empty;

	public void SimulateClick ()
	{
		if (OnClick != null) OnClick ();
		if (sendMessageTarget != null && SendMessageOnClickMethodName != string.Empty)
			sendMessageTarget.SendMessage (SendMessageOnClickMethodName, null, SendMessageOptions.RequireReceiver);
	}
}

public class tk2dUIUpDownButton : MonoBehaviour
{
	public tk2dUIItem uiItem;
	public GameObject upStateGO;
	public GameObject downStateGO;
}

public class tk2dUIUpDownHoverButton : tk2dUIUpDownButton
{
	public GameObject hoverOverStateGO;
}

public class tk2dUITextInput : MonoBehaviour
{
	public string Text = string.Empty;
}

/// <summary>
/// There is no sound device: playing a clip does nothing.
/// </summary>
public class tk2dUIAudioManager
{
	static tk2dUIAudioManager instance;
	public static tk2dUIAudioManager Instance { get { return instance ?? (instance = new tk2dUIAudioManager ()); } }

	public void Play (AudioClip clip)
	{
	}
}
