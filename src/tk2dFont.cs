/*
 * Serializable glyph data for a tk2d font: the quad corners, UV rectangle and advance of each
 * character, plus a kerning amount for each character pair.
 */
using UnityEngine;

[System.Serializable]
public class tk2dFontChar
{
	public Vector3 p0;
	public Vector3 p1;
	public Vector3 uv0;
	public Vector3 uv1;
	public bool flipped = false;
	public Vector2[] gradientUv = null;
	public float advance = 0.0f;
	public int channel = 0;
}

[System.Serializable]
public class tk2dFontKerning
{
	public int c0;
	public int c1;
	public float amount;
}
