using UnityEngine;

/// <summary>
/// One textured quad of the GUI: a rect of an atlas material drawn at a top-left screen rect.
/// Scale is applied about the centre of ScreenPosition when drawn; hit tests use ScreenPosition.
/// </summary>
public class Sprite
{
	public Material Material;
	public Rect TexturePosition;
	public Rect ScreenPosition;
	public float Alpha = 1;
	public float Scale = 1;
	
	public Sprite(Material material)
	{
		Material = material;
	}
	
	/// <summary>
	/// The rect the sprite covers on screen once Scale is applied about its centre.
	/// </summary>
	public Rect DrawnPosition
	{
		get
		{
			float w = ScreenPosition.width * Scale;
			float h = ScreenPosition.height * Scale;
			return new Rect(ScreenPosition.x + (ScreenPosition.width - w) * 0.5f, ScreenPosition.y + (ScreenPosition.height - h) * 0.5f, w, h);
		}
	}
}
