using UnityEngine;

/// <summary>
/// One block of the grid: its colour index, its target and, for special blocks, what a flip next
/// to it sets off.
/// </summary>
public class ColorBlock : MonoBehaviour
{
	public enum SpecialColorBlock
	{
		Normal,
		Repeater,
		Extender
	}

	public SpecialColorBlock TypeOfBlock;
	public int colIndex;
	public int targetIndex;
	public bool hasFlipped;

	public tk2dSprite sprite;
	public tk2dSprite outline;

	/// <summary>
	/// Past the last colour, or the stage's cap, the index wraps to 1, as Visualize previews.
	/// </summary>
	public void SetColorIndex (int index)
	{
		LevelGenerator generator = LevelGenerator.instance;
		if (index >= generator.Colors.Length || index > generator.StageNumber + 1)
			index = 1;
		colIndex = index;
	}

	/// <summary>
	/// "target,type", as LevelReady reads it back.
	/// </summary>
	public string GetJson ()
	{
		return targetIndex + "," + (int) TypeOfBlock;
	}

	// iTween's onupdate for the colour tweens
	void ColorChange (Color color)
	{
		sprite.color = color;
	}
}
