// Replacement for the FingerGestures input library over the mouse, written from its callers: finger
// 0 has ended on the frame mouse button 0 goes up, and it is where the mouse is.
using UnityEngine;

public static class FingerGestures
{
	public enum FingerPhase { None, Ended }

	public class Finger
	{
		public FingerPhase Phase { get { return Input.GetKeyUp (KeyCode.Mouse0) ? FingerPhase.Ended : FingerPhase.None; } }
		public Vector2 Position { get { return Input.mousePosition; } }
	}

	public static Finger GetFinger (int index)
	{
		return new Finger ();
	}
}
